/*
 * Runs one upgrade row (earn, productivity or belt speed) of a line. initUI wires a single-level
 * buy button and a bulk buy button. updateUI redraws the level, price and button state from
 * GameMgr. The bulk button appears only after a single purchase, and only while at least three of
 * the next ten levels fit the gold. Every row subscribes to GameMgr.beltUpBtnEvent, so a purchase
 * in one row hides the bulk buttons of all the other rows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;
using DG.Tweening;
using System.Collections.Concurrent;

public class OneUpUI : MonoBehaviour {
	private BeltUpType type;

	public Button upBtn;
	public Image upIconImg;
	public Button upBtnMore;

	private int upNum;
	private EngineUI parentClass;

	public Text outTxt;
	public Transform outIcon;
	public Text priceTxt;

	public Text priceMoreTxt;
	public Text priceMoreNumTxt;
	private BigInteger oneUpGold;
	private BigInteger moreUpGold;
	private int lv;

	private int maxLv = 100;
	private int id;
	private bool canUpdate;

	private Vector2 outIconOriPos;

	private void Awake() {
		this.outIconOriPos = outIcon.GetComponent<RectTransform> ().anchoredPosition;
	}

	// Use this for initialization
	void Start () {

	}

	public void initUI(int id, int lv, BeltUpType type, EngineUI parentClass) {
		GameMgr.getInst ().beltUpBtnEvent += receiveEvent;
		this.parentClass = parentClass;
		this.id = id;
		this.lv = lv;
		this.type = type;
		this.upBtn.onClick.AddListener (delegate {
			// Buys one level at the price computed by the last updateUI, then broadcasts so other
			// rows hide their bulk buttons.
			GameMgr.getInst().upGradeEngine(id, type, 1, oneUpGold);
			GameMgr.getInst().sendBeltUpBtnEvent(id, type);
			showMoreUpBtn(true);
			MusicControl.getInst().playSound(soundType.buttonClick);
			if ((GameMgr.getInst().guideIndex == 1) && (type == BeltUpType.beltSpeed) && (id == 1) && GameUIMgr.getInst().guide.isGuiding()) {
				GameUIMgr.getInst().guide.removeGuide();
				PlatformHelper.getInst().GADesignEvent("Guide_LineLvUp");
			}
		});

		this.upBtnMore.onClick.AddListener (delegate {
			MusicControl.getInst().playSound(soundType.buttonClick);
			// Buys upNum levels for moreUpGold, both set by the last updateUpMoreUI.
			GameMgr.getInst().upGradeEngine(id, type, upNum, moreUpGold);
		});

		showMoreUpBtn (false);
		updateUI (lv);
	}

	public void updateUI(int lv, string otherData = "") {
		this.lv = lv;
		// Productivity shows the passed text per minute, e.g. "60/Min"; the other types show the
		// level.
		if (type == BeltUpType.productivity) {
			outTxt.text = otherData + "/Min";
		} else {
			outTxt.text = lv + "";
		}
		

		// At the cap the buy button is disabled and the price reads Max.
		if (this.lv >= maxLv) {
			if (upBtnMore.IsActive ()) {
				showMoreUpBtn (false);
			}
			upBtn.interactable = false;
			priceTxt.text = "Max";
			priceTxt.color = new Color (75f / 255, 75f / 255, 75f / 255);
			ImageGrey.OnImageGrey(upIconImg);
		} else {
			oneUpGold = GameMgr.getInst ().getBeltUpNeedGold (id, type, lv);
			priceTxt.text = "$" + GameMgr.getInst ().getUnitOnePointString (oneUpGold);
			if (GameMgr.getInst ().canBuy (oneUpGold)) {
				if ((GameMgr.getInst().guideIndex == 1) && (type == BeltUpType.beltSpeed) && (id == 1) && !GameUIMgr.getInst().guide.isGuiding()) {
					GameUIMgr.getInst().guide.createGuide(2, base.transform.parent.parent.parent);
				}
				upBtn.interactable = true;
				priceTxt.color = new Color (76f / 255, 123f / 255, 59f / 255);
				upIconImg.material = null;
			} else {
				upBtn.interactable = false;
				priceTxt.color = new Color (75f / 255, 75f / 255, 75f / 255);
				ImageGrey.OnImageGrey(upIconImg);
			}

			if (upBtnMore.IsActive ()) {
				updateUpMoreUI ();
			}
		}
	}
	public void upGradeByAds () {
		// Levels granted = min(10, maxLv − lv), e.g. lv 95 gets 5, at a cost of 0.
		if (isMaxLv()) {
			return;
		}
		int upNum = 0; 
		for (int i = 0; i < 10; i++) {
			if (lv + i >= maxLv) {
				break;
			} else {
				upNum ++;
			}
		}

		GameMgr.getInst().upGradeEngine(id, type, upNum, 0);
	}

	public void showMoreUpBtn(bool show) {
		// Hiding moves outIcon 40 units below its original position and showing restores it.
		// Hiding does nothing when the button is already hidden, so the shift never doubles.
		if (show) {
			upBtnMore.gameObject.SetActive (true);
			outIcon.GetComponent<RectTransform> ().anchoredPosition = outIconOriPos;
			updateUpMoreUI ();
		} else if (upBtnMore.IsActive ()) {
			upBtnMore.gameObject.SetActive (false);
			outIcon.GetComponent<RectTransform> ().anchoredPosition = outIconOriPos - new Vector2 (0, 40);
		}
	}

	private void updateUpMoreUI() {
		// Walks up to ten levels and adds one only if the running total stays affordable; a level
		// that does not fit is skipped, but later ones are still tried. E.g. costs 10, 20, 30 with
		// 35 gold take 10 and 20, giving upNum 2, which hides the button.
		upNum = 0;
		moreUpGold = 0;
		for (int i = 0; i < 10; i++) {
			if (lv + i >= maxLv) {
				break;
			} else {
				BigInteger num = GameMgr.getInst ().getBeltUpNeedGold (id, type, lv + i);
				if (GameMgr.getInst ().canBuy (moreUpGold + num)) {
					upNum ++;
					moreUpGold += num;
				}
			}
		}

		if (upNum < 3) {
			showMoreUpBtn (false);
		} else {
			priceMoreTxt.text = "$" + GameMgr.getInst ().getUnitOnePointString (moreUpGold);
			priceMoreNumTxt.text = "" + upNum;
		}
	}

	private void receiveEvent(int id, BeltUpType type) {
		// Hides this row's bulk button unless the event is for this same line and type.
		if (id != this.id) {
			showMoreUpBtn (false);
		} else if (type != this.type) {
			showMoreUpBtn (false);
		}
	}

	public bool isMaxLv() {
		if (lv >= maxLv) {
			return true;
		} else {
			return false;
		}
	}
}
