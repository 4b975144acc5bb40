/*
 * Drives one line's panel in one of three modes chosen by initUI. A line that cannot be unlocked
 * yet (or has no info) shows a level lock. A line that can be unlocked shows the BeltUnLockUI
 * panel. An unlocked line shows the three upgrade rows plus an ad upgrade button. Engine runs
 * autoUpdate, which refreshes the rows and the ad button while the coroutine lives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class EngineUI : MonoBehaviour {
	private EngineInfo info;
	[HideInInspector]
	public Engine engine;
	public OneUpUI earnUI;
	public OneUpUI productivityUI;
	public OneUpUI beltUI;

	public Button adsUpBtn;
	public Transform upBtnTr;

	public Transform lockPre;
	public Transform canLockPre;
	private Transform lockTr;
	private Transform canlockTr;

	private Button moneyBtn;
	private Button adsBtn;

	private BigInteger unlockGoldNum;
	private int openLv = 0;

	// Use this for initialization
	void Start () {

	}

	public IEnumerator autoUpdate() {
		while (true) {
			updateUI();
			// Float Random.Range includes both ends, so each wait lies between 0.15 and 0.3
			// seconds.
			yield return new WaitForSeconds (Random.Range(0.15f, 0.3f));
		}
	}

	public void initUI(EngineInfo info, int openLv, Engine engine) {
		this.engine = engine;
		this.info = info;
		this.openLv = openLv;

		if (info == null || !GameMgr.getInst().isCanUnlockEngine(info.id)) {
			lockTr = Instantiate<Transform> (lockPre);
			lockTr.SetParent (this.transform, false);

			upBtnTr.gameObject.SetActive (false);

			lockTr.Find ("Text").GetComponent<Text> ().text = "LV " + openLv;
			// Shifted 0.5 world units right from where the prefab lands.
			lockTr.position = lockTr.position + new Vector3 (0.5f, 0, 0);
		} else if (info.state == BeltState.unlock) {
			// Removes an unlock panel left by an earlier initUI call.
			if (canlockTr) {
				Destroy (canlockTr.gameObject);
			}
			upBtnTr.gameObject.SetActive (true);
			// The ad plays only when one is ready; when it finishes, each row gains up to ten
			// levels at no cost.
			adsUpBtn.onClick.AddListener (delegate() {
				PlatformHelper.getInst().GADesignEvent("LineLvUp_Click");
				if (SDKSupervisorDemo._ins.HasVideoADS(1000)) {
					MusicControl.getInst().playSound(soundType.buttonClick);
					SDKSupervisorDemo._ins.ShowADS(2, 1000, delegate (){
						earnUI.upGradeByAds();
						productivityUI.upGradeByAds();
						beltUI.upGradeByAds();
						PlatformHelper.getInst().GADesignEvent("LineLvUp_Ads", 2);
					});
				}
			});
				
			earnUI.initUI(info.id, info.earnLv, BeltUpType.earn, this);
			productivityUI.initUI (info.id, info.productivityLv, BeltUpType.productivity, this);
			beltUI.initUI (info.id, info.beltLv, BeltUpType.beltSpeed, this);

			updateAdsBtn ();
		} else {
			if (lockTr) {
				Destroy (lockTr.gameObject);
			}
			upBtnTr.gameObject.SetActive (false);

			canlockTr = Instantiate<Transform> (canLockPre);
			canlockTr.SetParent (this.transform, false);
			canlockTr.GetComponent<BeltUnLockUI> ().init (info.id, info, engine, openLv);
		}
	}

	private string unlockNeedGold() {
		// Ids 2 to 4 use fixed prices; any other id pays 1032 × 10^(id − 1), e.g. id 5 gives 1032
		// × 10^4 = 10,320,000.
		if (info.id == 2) {
			unlockGoldNum = 200;
		} else if (info.id == 3) {
			unlockGoldNum = 45000;
		}  else if (info.id == 4) {
			unlockGoldNum = 800000;
		} else {
			unlockGoldNum = 1032 * new BigInteger (10L).pow (info.id + 2 - 3);
		}

		return GameMgr.getInst ().getUnitOnePointString(unlockGoldNum);
	}

	public void updateUI() {
		earnUI.updateUI (info.earnLv, string.Empty);
		// The productivity row shows items per minute instead of its level.
		productivityUI.updateUI (info.productivityLv, "" + engine.productivity);
		beltUI.updateUI (info.beltLv, string.Empty);

		updateAdsBtn ();
	}

	private void updateAdsBtn() {
		// Hidden once all three rows are at max or for line ids below 3; otherwise enabled only
		// while an ad is ready, with text colour and a grey icon marking the disabled state.
		if ((earnUI.isMaxLv () &&
		    productivityUI.isMaxLv () &&
		    beltUI.isMaxLv ()) || info.id < 3) {
			adsUpBtn.gameObject.SetActive (false);
		} else {
			adsUpBtn.interactable = SDKSupervisorDemo._ins.HasVideoADS (1000);
			if (adsUpBtn.IsInteractable()) {
				adsUpBtn.transform.Find ("Text").GetComponent<Text> ().color = new Color (198f / 255, 133f / 255, 37f / 255);
				adsUpBtn.transform.Find ("icon").GetComponent<Image> ().material = null;
			} else {
				adsUpBtn.transform.Find ("Text").GetComponent<Text> ().color = new Color (75f / 255, 75f / 255, 75f / 255);
				ImageGrey.OnImageGrey(adsUpBtn.transform.Find ("icon").GetComponent<Image> ());
			}
		}
	}
}
