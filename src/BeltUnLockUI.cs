/*
 * Drives the locked-belt panel. It offers an unlock once the player reaches the belt's open level,
 * and before that an unlock after watching one or two video ads. A coroutine started in `OnEnable`
 * refreshes the buttons every half second, and `init` wires both button handlers to
 * `BeltScroll.unlockEngine`. Labels are refreshed through the language event subscribed in `Awake`
 * and removed in `OnDestroy`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BeltUnLockUI : MonoBehaviour {

    private Button adsBtn;
    private Button moneyLockBtn;

    [HideInInspector]
    public int beltId;
    [HideInInspector]
    public BigInteger gold = 0;

    private int openLv;
    private BigInteger unlockGoldNum;
    private EngineInfo info;

    /// <summary>
    /// Ads still required, set by `updateUI` from the gap between the player level and `openLv`.
    /// </summary>
    private int needAdsNum;
    private Text adsTxt;

    private void Awake() {
        adsBtn = transform.Find("adsBtn").GetComponent<Button>();
        moneyLockBtn = transform.Find("moneyBtn").GetComponent<Button>();
        GameMgr.getInst().languageEvent += switchLanguage;
    }

    /// <summary>
    /// Unity stops an object's coroutines when it is disabled, so the refresh loop is restarted on
    /// each enable.
    /// </summary>
    private void OnEnable() {
        StartCoroutine(updateUITime());
    }

    public void init(int id, EngineInfo info,Engine engine,int openLv) {
        beltId = id;
        this.info = info;
        this.openLv = openLv;
        // This handler unlocks on level alone, without spending gold. It re-checks the level at
        // click time, since the button's interactable state only refreshes every half second.
        moneyLockBtn.onClick.AddListener(() => {
            if (openLv <=  GameMgr.getInst().level) {
                info.state = BeltState.unlock;
                PlatformHelper.getInst().umengLevel(1, info.id - 1);
                PlatformHelper.getInst().umengLevel(2, info.id);
                if (info.id == 6 || info.id == 12 || info.id == 20) {
                    PlatformHelper.getInst().faceBookEvent( "{\"type\":unlock,\"line\":" + info.id + "}");
                }
                BeltScroll.getInst().unlockEngine(info.id, openLv);
                if (info.id==2 && GameMgr.getInst().guideIndex == 3 && GameUIMgr.getInst().guide.isGuiding()) {
                    GameUIMgr.getInst().guide.removeGuide();
                    GameUIMgr.getInst().eventUI.startEventTime(15);
                    PlatformHelper.getInst().GADesignEvent("Guide_Unlock");
                } else if (info.id == 5 || info.id == 12) {
                    GameUIMgr.getInst().autoOpenEvaluateUI();
                }
            }
        });
        switchLanguage();

        adsTxt = adsBtn.transform.Find("Text").GetComponent<Text>();
        adsBtn.onClick.AddListener(() => {
            PlatformHelper.getInst().GADesignEvent("LineUnlock_Click");
            if (SDKSupervisorDemo._ins.HasVideoADS(1000)) {
                // The completion callback counts the ad even when the count is still short of
                // `needAdsNum`.
                SDKSupervisorDemo._ins.ShowADS(2, 1000, delegate () {
                    info.unlockAdsNum++;
                    // Each watched ad counts once; the line unlocks when the count reaches the
                    // number the label shows, needAdsNum.
                    if (info.unlockAdsNum >= needAdsNum) {
                        info.state = BeltState.unlock;
                        PlatformHelper.getInst().umengLevel(1, info.id - 1);
                        PlatformHelper.getInst().umengLevel(2, info.id);
                        BeltScroll.getInst().unlockEngine(info.id, openLv);
                        if (info.id == 6 || info.id == 12 || info.id == 20) {
                            PlatformHelper.getInst().faceBookEvent("{\"type\":unlock,\"line\":" + info.id + "}");
                        }

                        if (info.id == 5 || info.id == 12) {
                            GameUIMgr.getInst().autoOpenEvaluateUI();
                        }
                    }
                    PlatformHelper.getInst().GADesignEvent("LineUnlock_Ads", 2);
                });
            }
        });
        adsBtnInteractable(false);
        moneyLockBtnInteractable(false);
        updateUI();
    }

    /// <summary>
    /// Below `openLv`, the level button is greyed and the ad route is shown, except on belt 2,
    /// which hides it. At or above `openLv`, the ad route is hidden and the level button is
    /// enabled.
    /// </summary>
    private void updateUI() {
        if (GameMgr.getInst().level < openLv) {
            moneyLockBtnInteractable(false);
            if (beltId == 2) {
                adsBtn.gameObject.SetActive(false);
                transform.Find("unlock1").gameObject.SetActive(false);
                transform.Find("unlock2").gameObject.SetActive(false);
            } else {
                if (!adsBtn.gameObject.activeSelf) {
                    adsBtn.gameObject.SetActive(true);
                    transform.Find("unlock1").gameObject.SetActive(true);
                    transform.Find("unlock2").gameObject.SetActive(true);
                }
            }
            adsBtnInteractable(SDKSupervisorDemo._ins.HasVideoADS(1000));


            // One level short of `openLv` needs 1 ad; two or more short needs 2. With `openLv` 10,
            // level 8 needs 2 and level 9 needs 1.
            if (GameMgr.getInst().level <= openLv - 2) {
                needAdsNum = 2;
            } else if (GameMgr.getInst().level <= openLv-1) {
                needAdsNum = 1;
            }
            adsTxt.text = info.unlockAdsNum + "/" + needAdsNum;
        } else {
            // On belt 2 the unlock guide is shown once the level is reached, unless another guide
            // is already running.
            if (beltId == 2 && !GameUIMgr.getInst().guide.isGuiding()) {
                GameUIMgr.getInst().guide.createGuide(4, transform.parent.parent);
            }
            moneyLockBtnInteractable(true);
            adsBtnInteractable(false);
            adsBtn.gameObject.SetActive(false);
            transform.Find("unlock1").gameObject.SetActive(false);
            transform.Find("unlock2").gameObject.SetActive(false);

        }
    }
    /// <summary>
    /// Fixed costs for belts 2 to 4; from belt 5 the cost is `1032*10^(id-1)`, so belt 5 costs
    /// 10,320,000. The result is returned as a formatted string.
    /// </summary>
    private string unlockNeedGold() {
        if (info.id == 2) {
            unlockGoldNum = 200;
        } else if (info.id == 3) {
            unlockGoldNum = 45000;
        } else if (info.id == 4) {
            unlockGoldNum = 800000;
        } else {
            unlockGoldNum = 1032 * new BigInteger(10L).pow(info.id + 2 - 3);
        }
        return GameMgr.getInst().getUnitOnePointString(unlockGoldNum);
    }
    /// <summary>
    /// Enabling clears the custom materials; disabling greys the label and all three images.
    /// </summary>
    void adsBtnInteractable(bool b) {
        adsBtn.interactable = b;
        if (b) {
            adsBtn.transform.Find("Text").GetComponent<Text>().color = new Color(1,1,1);
            adsBtn.transform.Find("icon").GetComponent<Image>().material = null;
            adsBtn.transform.Find("adsIcon").GetComponent<Image>().material = null;
            adsBtn.transform.GetComponent<Image>().material = null;
        } else {
            adsBtn.transform.Find("Text").GetComponent<Text>().color = new Color(0.27843137254902f, 0.305882352941176f, 0.31372549019607f);
            ImageGrey.OnImageGrey(adsBtn.transform.Find("icon").GetComponent<Image>());
            ImageGrey.OnImageGrey(adsBtn.transform.Find("adsIcon").GetComponent<Image>());
            ImageGrey.OnImageGrey(adsBtn.transform.GetComponent<Image>());
        }
    }
    void moneyLockBtnInteractable(bool b) {
        moneyLockBtn.interactable = b;
        if (b) {
            moneyLockBtn.transform.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1);
            moneyLockBtn.transform.Find("icon").GetComponent<Image>().material = null;
            moneyLockBtn.transform.GetComponent<Image>().material = null;
        } else {
            moneyLockBtn.transform.Find("Text").GetComponent<Text>().color = new Color(0.294117647058824f, 0.294117647058824f, 0.294117647058824f);
            ImageGrey.OnImageGrey(moneyLockBtn.transform.Find("icon").GetComponent<Image>());
            ImageGrey.OnImageGrey(moneyLockBtn.transform.GetComponent<Image>());
        }
    }

    /// <summary>
    /// Runs until the object is disabled or destroyed, refreshing first and then waiting 0.5
    /// seconds.
    /// </summary>
    IEnumerator updateUITime() {
        while (true) {
            updateUI();
            yield return new WaitForSeconds(0.5f);
        }
    }



    /// <summary>
    /// The default argument lets `init` call it directly; the language event passes a string that
    /// is not used. The level button label ends with `openLv`.
    /// </summary>
    private void switchLanguage(string str ="") {
        moneyLockBtn.transform.Find("Text").GetComponent<Text>().text = GameDataMgr.getInst().getLanguageTxt(1) + " " + openLv;
        transform.Find("unlock1").GetComponent<Text>().text = GameDataMgr.getInst().getLanguageTxt(40);
        transform.Find("unlock2").GetComponent<Text>().text = GameDataMgr.getInst().getLanguageTxt(41);
    }

    /// <summary>
    /// Unsubscribes so the shared manager does not keep calling into a destroyed panel.
    /// </summary>
    private void OnDestroy() {
        GameMgr.getInst().languageEvent -= switchLanguage;
    }

}
