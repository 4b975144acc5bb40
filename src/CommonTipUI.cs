/*
 * Runs one reusable popup that either shows a plain notice or offers a gold reward. openTip resets
 * the panel, stores the tip type, callback and gold parameter, fills the content for that type and
 * plays a scale-in. Three buttons then grant gold through GameMgr: a plain claim that may first
 * show an interstitial ad, a doubled claim behind a rewarded video, and a VIP claim shown only to
 * subscribers. While the popup is enabled, a subscription change re-renders the amounts, and a
 * one-second poll enables the doubled button only when a video is ready.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class CommonTipUI : BaseUI {

	private Transform txtTr;
	private Text titleTxt, msgTxt, sureTxt, sureTxt2, earnTxt, btnEarnTxt, btnEarnTxt2, btnEarnLabelTxt, btnEarnLabelTxt2;
	private Transform btnEarn, btnEarn2, btnEarnBg, btnEarnBg2,btnEarnBgVip;
	private Image iconImg;
	private Vector3 oriPos, oriScale;

	/// <summary>
	/// Codes seen here are 11, 12 and 5 when the claim, doubled and VIP buttons are pressed, and 0
	/// to 3 for how a grant finished.
	/// </summary>
	System.Action<int> callBack;
	private BigInteger goldNum;
	private Transform tip;
	private TipType curTipType;
	[HideInInspector]public bool havaTip = false;
	private int tipInt;
	private string tipStr;
	private Transform btnEarnVip;
	/// <summary>
	/// True for the four notice-only event tips, whose single button just confirms and grants no
	/// gold.
	/// </summary>
	private bool onlyTip = false;

	void Awake(){
		tip = transform.Find ("tip");
		titleTxt = tip.Find ("titleTxt").GetComponent<Text> ();
		msgTxt = tip.Find ("msgTxt").GetComponent<Text> ();
		earnTxt = tip.Find ("earnTxt").GetComponent<Text> ();
		btnEarn = tip.Find ("sureButton");
		btnEarn2 = tip.Find ("sureButton2");
		btnEarnVip = tip.Find ("sureButtonVIP");


		btnEarn.GetComponent<Button> ().onClick.AddListener (delegate {
			MusicControl.getInst().playSound(soundType.buttonClick);
			if(onlyTip){
				this.callBack.Invoke(0);
				StartCoroutine(close());
			}else{
				// Statue tips pay at once with the offline flag false. Other tips show an
				// interstitial only when the tip is not a level-up at level 10 or below, at least
				// 180 seconds have passed since the last one (e.g. last at 1000 and now 1150 gives
				// 150, so no ad), an ad is loaded and ads are not removed.
				this.callBack.Invoke(11);
				if(curTipType == TipType.eventStatueTip){
					GameMgr.getInst().addGold(goldNum, false);
					callBack.Invoke(0);
				}else if((curTipType == TipType.lvUpTip && GameMgr.getInst().level > 10) || curTipType != TipType.lvUpTip){
					if((GameDataUtils.getCurDayTotalSeconds() - GameMgr.getInst().preInterstitialAdsTimes) >= 180){
						if(SDKSupervisorDemo._ins.HasScreenADS && !GameMgr.getInst().hasRemoveAds()){
							// Gold is added inside the ad completion delegate, which also records
							// the time used for the 180-second gap.
							SDKSupervisorDemo._ins.ShowADS(1,1,delegate {
								GameMgr.getInst().addGold(goldNum,curTipType == TipType.offLineTip);
								callBack.Invoke(2);
								GameMgr.getInst().preInterstitialAdsTimes = GameDataUtils.getCurDayTotalSeconds();
							});
						}else{
							GameMgr.getInst().addGold(goldNum,curTipType == TipType.offLineTip);
							callBack.Invoke(1);
						}
					}else{
						GameMgr.getInst().addGold(goldNum,curTipType == TipType.offLineTip);
						callBack.Invoke(0);
					}
				}else{
					GameMgr.getInst().addGold(goldNum,curTipType == TipType.offLineTip);
					callBack.Invoke(0);
				}
				// The close is started here without waiting for the ad delegate, so the popup
				// hides after 0.1 seconds either way.
				StartCoroutine(close());
			}


		});

		btnEarn2.GetComponent<Button> ().onClick.AddListener (delegate {

			callBack.Invoke(12);
			MusicControl.getInst ().playSound(soundType.buttonClick);
			// When no video is ready, nothing happens after code 12 and the popup stays open.
			if(SDKSupervisorDemo._ins.HasVideoADS(1000)){
				SDKSupervisorDemo._ins.ShowADS(2,1000,delegate {
					callBack.Invoke(3);
					GameMgr.getInst().addGold(goldNum*2,curTipType == TipType.offLineTip);
					StartCoroutine(close());
				});
			}
		});

		btnEarnVip.GetComponent<Button> ().onClick.AddListener (delegate {
			this.callBack.Invoke(5);
			MusicControl.getInst().playSound(soundType.buttonClick);
			// VIP pays three times the amount for offline tips and twice for the others, matching
			// the label built in updateGoldTxt.
			GameMgr.getInst().addGold(goldNum*(curTipType == TipType.offLineTip ? 3:2),curTipType == TipType.offLineTip);
			StartCoroutine(close());

		});

		// btnEarnLabelTxt and btnEarnTxt both resolve to the same Text under the claim button, and
		// the two fields for the doubled button do the same.
		btnEarnLabelTxt = btnEarn.Find ("Text").GetComponent<Text> ();
		btnEarnLabelTxt2 = btnEarn2.Find ("Text").GetComponent<Text> ();
		btnEarnTxt = btnEarn.Find ("Text").GetComponent<Text> ();
		btnEarnTxt2 = btnEarn2.Find ("Text").GetComponent<Text> ();
		btnEarnBg = btnEarn.Find("earnbg");
		btnEarnBg2 = btnEarn2.Find("earnbg");
		btnEarnBgVip = btnEarnVip.Find ("earnbg");
		iconImg = tip.Find ("icon").GetComponent<Image> ();
		oriScale = tip.localScale;
		oriPos = tip.GetComponent<RectTransform>().anchoredPosition;
	}

	void setInteractableEarnBtn2(bool b){
		btnEarn2.GetComponent<Button> ().interactable = b;
		// Enabled shows green text and clears the greying material; disabled greys both the text
		// and the image.
		if (b) {
			btnEarn2.Find ("Text").GetComponent<Text> ().color = new Color (68f / 255f, 114f / 255f, 52f / 255f);
			btnEarn2.Find ("Image").GetComponent<Image> ().material =	null;
		}else {
			btnEarn2.Find ("Text").GetComponent<Text> ().color = new Color (75f / 255f, 75f / 255f, 75f / 255f);
			ImageGrey.OnImageGrey(btnEarn2.Find ("Image").GetComponent<Image> ());
		}
	}


	public override void OnEnable() {

		base.OnEnable ();
		// Subscribing on enable and unsubscribing on disable keeps one handler per visible period,
		// so a subscription change while the popup is open swaps the buttons at once.
		GameMgr.getInst ().subscriptionEvent += updateGoldTxt;
		// Starts the video poll; Unity stops it when close deactivates the GameObject.
		StartCoroutine (checkAds ());
	}

	public override void OnDisable() {
		base.OnDisable ();
		GameMgr.getInst ().subscriptionEvent -= updateGoldTxt;
	}
	public void openTip(TipType tipType, System.Action<int> callBack,int tipInt = 0,string tipStr = "") {
		havaTip = true;
		onlyTip = false;
		// Activating here triggers OnEnable. The default three-button layout is restored before
		// the per-type setup can hide parts of it.
		gameObject.SetActive (true);
		btnEarn2.gameObject.SetActive (true);
		btnEarnBg.gameObject.SetActive (true);
		btnEarn.gameObject.SetActive (true);
		btnEarnVip.gameObject.SetActive (false);
		reset ();
		this.tipInt = tipInt;
		this.tipStr = tipStr;
		// The type, callback and tipInt must be stored before the switch, because the show methods
		// and updateGoldTxt read them.
		this.curTipType = tipType;
		this.callBack = callBack;

		switch (tipType) {
		case TipType.virusAccelerate:
			// onlyTip is set before showEventTip, which reads it to choose between the Sure label
			// and a gold amount.
			onlyTip = true;
			showEventTip(GameDataMgr.getInst ().getLanguageTxt (23),"bouns_01");
			setOneBtnUI ();
			break;
		case TipType.productivityAccelerate:
			onlyTip = true;
			showEventTip(GameDataMgr.getInst ().getLanguageTxt (25),"bouns_02");
			setOneBtnUI ();
			break;
		case TipType.mysteriousGift:
			onlyTip = true;
			showEventTip(GameDataMgr.getInst ().getLanguageTxt (22),"bouns_03");
			setOneBtnUI ();
			break;
		case TipType.superAccelerate:
			onlyTip = true;
			showEventTip (GameDataMgr.getInst ().getLanguageTxt (24),"bouns_04");
			setOneBtnUI ();
			break;
		case TipType.eventStatueTip:
			showEventTip (GameDataMgr.getInst ().getLanguageTxt (28),"bouns_05");
			break;
		case TipType.offLineTip:
			showOffLineTip ();
			break;
		case TipType.lvUpTip:
			showUpLvTip ();
			break;
		default:
			break;
		}
		startAnimation();
	}

	public void showOffLineTip() {
		GameDataMgr.getInst ().setLanguageTxt (msgTxt, 27);
		GameDataMgr.getInst ().setLanguageTxt (btnEarnLabelTxt, 8);
		GameDataMgr.getInst ().setLanguageTxt (btnEarnLabelTxt2, 9);
		// tipInt is passed to getOffLineGold to compute the reward here, in showEventTip and in
		// showUpLvTip.
		goldNum = GameMgr.getInst ().getOffLineGold (tipInt);
		updateGoldTxt ();
		loadIcon ("tips_offline");
	}

	public void showEventTip(string msg,string icon) {
		msgTxt.text = msg;
		GameDataMgr.getInst ().setLanguageTxt (btnEarnLabelTxt, 8);
		GameDataMgr.getInst ().setLanguageTxt (btnEarnLabelTxt2, 9);
		goldNum = GameMgr.getInst ().getOffLineGold (tipInt);
		earnTxt.text = goldNum + string.Empty;
		if (!onlyTip) {
			updateGoldTxt ();
		} else {
			btnEarnLabelTxt.text = "Sure";
			earnTxt.text = string.Empty;
		}

		loadIcon (icon);
	}

	public void showUpLvTip(){
		titleTxt.gameObject.SetActive (false);
		GameDataMgr.getInst ().setLanguageTxt (msgTxt, 10);
		GameDataMgr.getInst ().setLanguageTxt (btnEarnLabelTxt, 8);
		GameDataMgr.getInst ().setLanguageTxt (btnEarnLabelTxt2, 9);
		goldNum = GameMgr.getInst ().getOffLineGold (tipInt);
		updateGoldTxt ();
		loadIcon ("tips_award");
	}

	private void updateGoldTxt(){
		// Subscribers see only the VIP button with the multiplied amount, e.g. 500 offline gold
		// shows VIP 3x and 1500. Others see the 1x claim amount and the 2x video amount.
		earnTxt.text = "$" + GameMgr.getInst().getUnitSpaceString(goldNum,5);

		if (GameMgr.getInst ().subscriptionState) {
			btnEarnVip.gameObject.SetActive (true);
			btnEarn.gameObject.SetActive (false);
			btnEarn2.gameObject.SetActive (false);
			int coef = 1;
			if (curTipType == TipType.offLineTip) {
				coef = 3;
			} else {
				coef = 2;
			}
			btnEarnVip.Find ("Text").GetComponent<Text>().text = "VIP "+coef+"x";
			btnEarnBgVip.Find ("earnTxt").GetComponent<Text> ().text = GameMgr.getInst().getUnitOnePointString(goldNum*coef);
		} else {
			btnEarnVip.gameObject.SetActive (false);
			btnEarn.gameObject.SetActive (true);
			btnEarn2.gameObject.SetActive (true);
			btnEarnBg.Find ("earnTxt").GetComponent<Text> ().text = GameMgr.getInst().getUnitOnePointString(goldNum);
			btnEarnBg2.Find ("earnTxt").GetComponent<Text> ().text = GameMgr.getInst().getUnitOnePointString(goldNum*2);
		}
	}

	private void loadIcon(string path) {
		iconImg.sprite =
			Resources.Load ("Icon/" + path, typeof(Sprite)) as Sprite;
	}

	public void showAnimation(int languageID, Action<int> callBack) {
		startAnimation();
	}


	void startAnimation() {
		tip.localScale = new Vector3(0.35f,0.35f, 1f);
		// SetUpdate(true) runs the tween on unscaled time, so the pop-in also plays while
		// Time.timeScale is zero.
		DOTween.Sequence().Append(tip.DOScale(1f,0.4f).SetEase(Ease.OutBack)).SetUpdate(true);
	}

	IEnumerator close() {
		yield return new WaitForSeconds (0.1f);
		havaTip = false;
		gameObject.SetActive (false);
	}

	IEnumerator checkAds() {
		while (true) {
				if(SDKSupervisorDemo._ins.HasVideoADS(1000)){
					setInteractableEarnBtn2(true);
				}else{
					setInteractableEarnBtn2(false);
				}
			yield return new WaitForSeconds(1);
		}
	}

	void setOneBtnUI(){
		// Centers the claim button horizontally, keeping its y and z, and hides the doubled button
		// and its background.
		btnEarn.localPosition = new Vector3(0,btnEarn.localPosition.y,btnEarn.localPosition.z);
		btnEarn2.gameObject.SetActive (false);
		btnEarnBg.gameObject.SetActive (false);
	}
	void reset(){
		// Without includeInactive, GetComponentsInChildren finds TipObject components only on
		// active objects.
		TipObject[] os = transform.GetComponentsInChildren<TipObject> ();
		for (int i = 0; i < os.Length; i++) {
			os [i].reset ();
		}
	}
}
