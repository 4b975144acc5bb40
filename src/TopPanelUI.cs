/*
 * This top bar shows gold, level and an experience bar, and controls the level-up button (upBtn)
 * and the free-experience button (adsUpBtn). A coroutine started in Start polls GameMgr every 0.1
 * seconds, refreshes the texts and the bar, and picks which button shows. A full bar enables
 * upBtn. A bar above a random threshold shows adsUpBtn when GameMgr allows it. Otherwise a greyed
 * upBtn shows. Pressing adsUpBtn runs barTween, which drains needExp and sets adsUping so the poll
 * stops swapping buttons meanwhile; subscribers get this directly, others after a video ad. Start
 * also registers updateSubscription on subscriptionEvent so adsUpBtn is relabelled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TopPanelUI : MonoBehaviour
{
	public Text goldTxt;
	public Text goldUnitTxt;
	public Button upBtn;
    public Button adsUpBtn;
    public Button setBtn;
	public Text lvTxt;
	public Image bar;
    /// <summary>
    /// This is the fill fraction the bar must exceed before adsUpBtn may appear. It is rerolled
    /// between 0.2 and 0.5 at start and after each level-up.
    /// </summary>
    float canAdsBarCount;
	/// <summary>
	/// This is true while barTween runs. The poll then skips its partial-bar branch, so the buttons
	/// are not swapped mid-animation.
	/// </summary>
	bool adsUping;
    void Start()
	{
        setBtn.onClick.AddListener(() =>
        {
			GameUIMgr.getInst().openSetUI();
            MusicControl.getInst().playSound(soundType.buttonClick);
        });
		setAdsRandomBarCount();
		setUpbtnInteractable(false);
		upBtn.transform.Find("saoguang_01").gameObject.SetActive(false);
		upBtn.onClick.AddListener(() =>
		{
			// Everything below depends on upGradeLevel returning true. If it returns false, the
			// press does nothing, not even a sound.
			if (GameMgr.getInst().upGradeLevel())
			{
                MusicControl.getInst().playSound(soundType.buttonClick);
                setAdsRandomBarCount();
				// lvOnlineTime grows by 0.1 on each poll tick and restarts from zero on each
				// level-up.
				GameMgr.getInst().lvOnlineTime = 0;
                if (GameMgr.getInst().guideIndex == 2 && GameUIMgr.getInst().guide.isGuiding())
                {
                    GameUIMgr.getInst().guide.removeGuide();
					PlatformHelper.getInst().GADesignEvent("Guide_PlayerLvUp");
                }
				setUpbtnInteractable(false);
				upBtn.transform.Find("saoguang_01").gameObject.SetActive(false);
				// Adding string.Empty turns the level number into text.
				lvTxt.text = GameMgr.getInst().level + string.Empty;
                if (GameMgr.getInst().subscriptionState)
				{
					PlatformHelper.getInst().GADesignEvent("PlayerLvUp_IsVIP_Appear");
				}
				else
				{
					PlatformHelper.getInst().GADesignEvent("PlayerLvUp_NotVIP_Appear");
				}
                PlatformHelper.getInst().faceBookEvent("{\"type\":level,\"level\":" + GameMgr.getInst().level + "}");
				//弹出恭喜升级框
				GameUIMgr.getInst().openTip(TipType.lvUpTip, (state) => {
					Debug.Log(">>>>>>>>>>>>>>>lvUpTip:" + state);
					if (state == 1)
					{
						PlatformHelper.getInst().GADesignEvent("PlayerLvUp_NotVIP_1Click_Ads",0);
					}
					else if (state == 2)
					{
						PlatformHelper.getInst().GADesignEvent("PlayerLvUp_NotVIP_1Click_Ads", 1);
                    }
                    else if (state == 3)
                    {
                        PlatformHelper.getInst().GADesignEvent("PlayerLvUp_NotVIP_2Click_Ads", 2);
					}
                    else if (state == 5)
                    {
                        PlatformHelper.getInst().GADesignEvent("PlayerLvUp_IsVIP_Click");
                    }
                    else if (state == 11)
                    {
						if (GameMgr.getInst().hasRemoveAds())
						{
                            PlatformHelper.getInst().GADesignEvent("PlayerLvUp_NoADS_1Click");
						}
                        else
						{
                            PlatformHelper.getInst().GADesignEvent("PlayerLvUp_NotVIP_1Click");
						}
                    }
                    else if (state == 12)
                    {
                        PlatformHelper.getInst().GADesignEvent("PlayerLvUp_NotVIP_2Click");
					}
				},GameMgr.getInst().level<3?Config.upLvAwardTime:540);
			}
		});
		adsUpBtn.onClick.AddListener(() =>
		{
			// Subscribers skip the ad and get the bar animation at once. Others need a video ad to
			// be ready.
			if (GameMgr.getInst().subscriptionState)
			{
				MusicControl.getInst().playSound(soundType.buttonClick);
                adsUpBtn.gameObject.SetActive(false);
                setUpbtnInteractable(false);
                upBtn.gameObject.SetActive(true);
                StartCoroutine(barTween());
                PlatformHelper.getInst().GADesignEvent("FreeExp_IsVIP_Click");
			}
			else
			{
				PlatformHelper.getInst().GADesignEvent("FreeExp_NotVIP_Click");
				//播放广告
				if (SDKSupervisorDemo._ins.HasVideoADS(SetType.ADS_Addition_Exp))
				{
					SDKSupervisorDemo._ins.ShowADS(2, SetType.ADS_Addition_Exp, () =>
					{
						// This ad-completion path does the same as the subscriber path, and also
						// resets lvOnlineTime.
						GameMgr.getInst().lvOnlineTime = 0;
						adsUpBtn.gameObject.SetActive(false);
						setUpbtnInteractable(false);
						StartCoroutine(barTween());
						upBtn.gameObject.SetActive(true);
                        PlatformHelper.getInst().GADesignEvent("FreeExp_NotVIP_Ads", 2);
					});
				}
				else
				{
                    // When no ad is ready, only an event is logged and the button stays as it was.
                    PlatformHelper.getInst().GADesignEvent("FreeExp_NotVIP_Ads", 0);
				}
			}
		});
		// adsUpBtn starts hidden, and the poll loop decides when it first appears.
		adsUpBtn.gameObject.SetActive(false);
		lvTxt.text = GameMgr.getInst().level + string.Empty;
		StartCoroutine(updateGold());
        GameMgr.getInst().subscriptionEvent += updateSubscription;
	}

	void setAdsRandomBarCount()
	{
		// Unity's float Random.Range includes both ends of the range.
		canAdsBarCount = Random.Range(0.2f, 0.5f);
	}


    void updateSubscription()
	{
		// The button is relabelled only while visible. When it appears later, the poll loop calls
		// this itself.
		if (adsUpBtn.gameObject.activeSelf)
		{
			if (GameMgr.getInst().subscriptionState)
			{
				adsUpBtn.transform.Find("Image").gameObject.SetActive(false);
				adsUpBtn.transform.Find("Text").GetComponent<Text>().text = "Free EXP VIP";
			}
			else
			{
                adsUpBtn.transform.Find("Image").gameObject.SetActive(true);
                adsUpBtn.transform.Find("Text").GetComponent<Text>().text = "Free EXP";
            }
		}
	}
	IEnumerator updateGold()
	{
		while (true)
		{
			// Each tick waits 0.1 seconds, so lvOnlineTime grows by roughly one per second of
			// polling.
			yield return new WaitForSeconds(0.1f);
			goldTxt.text = "$" + GameMgr.getInst().getUnitSpaceString(GameMgr.getInst().gold,5);
			goldUnitTxt.text ="$" +  GameMgr.getInst().getUnitOnePointString(GameMgr.getInst().gold);
			bar.fillAmount = GameMgr.getInst().getUpLevelBarValue();
			GameMgr.getInst().lvOnlineTime += 0.1f;

            // A fill of exactly 1 is the full-bar case. The fill value comes straight from
            // getUpLevelBarValue.
            if (bar.fillAmount == 1 )
			{
				//达到升级经验
				if (adsUpBtn.gameObject.activeSelf)
				{
					adsUpBtn.gameObject.SetActive(false);
				}
				if (!upBtn.gameObject.activeSelf)
				{
					upBtn.gameObject.SetActive(true);
				}

				// The interactable check keeps this block from re-running on every tick once the
				// button is enabled.
				if (!upBtn.IsInteractable() )
				{
					// Level-up stays locked until guideIndex passes 1, and the button is never
					// enabled at maxLevel.
					if (GameMgr.getInst().guideIndex > 1)
					{
						if (GameMgr.getInst().level < GameMgr.getInst().maxLevel)
						{
							setUpbtnInteractable(true);
							upBtn.transform.Find("saoguang_01").gameObject.SetActive(true);
						}
                        // At level 1 on guide step 2, guide 3 is created on this panel. The
                        // isGuiding check keeps it from being created twice.
                        if (GameMgr.getInst().level == 1 && GameMgr.getInst().guideIndex == 2 && !GameUIMgr.getInst().guide.isGuiding())
                        {
                            GameUIMgr.getInst().guide.createGuide(3, transform);
                        }
                    }
				}

			}
			else if (!adsUping)
            {
				// For example, with a threshold of 0.3 and a fill of 0.45, adsUpBtn shows and
				// upBtn hides if canAdsUpLevel agrees. Otherwise a greyed upBtn is shown.
				if (bar.fillAmount > canAdsBarCount && GameMgr.getInst().canAdsUpLevel())
				{
					//达到广告可升级经验
					if (!adsUpBtn.gameObject.activeSelf)
					{
						// The appear events are logged only on the change from hidden to shown,
						// not on every tick.
						adsUpBtn.gameObject.SetActive(true);
						if (GameMgr.getInst().subscriptionState)
						{
							PlatformHelper.getInst().GADesignEvent("FreeExp_IsVIP_Appear");
						}
						else
						{
							PlatformHelper.getInst().GADesignEvent("FreeExp_NotVIP_Appear");
						}
						updateSubscription();
					}
					if (upBtn.gameObject.activeSelf)
					{
						upBtn.gameObject.SetActive(false);
					}
				}
				else
				{
					if (!upBtn.gameObject.activeSelf)
					{
						upBtn.gameObject.SetActive(true);
					}
					if (upBtn.IsInteractable())
					{
						setUpbtnInteractable(false);
                        upBtn.transform.Find("saoguang_01").gameObject.SetActive(false);
                    }
					if (adsUpBtn.gameObject.activeSelf)
					{
						adsUpBtn.gameObject.SetActive(false);
					}
				}
			}
		}
	}
	void setUpbtnInteractable(bool b)
	{
		upBtn.interactable = b;
		if (b)
		{
			// The enabled look clears the image material to undo the grey that ImageGrey applied
			// in the disabled branch.
			upBtn.transform.Find("Text").GetComponent<Text>().color = new Color(60 / 255f, 105 / 255f, 44 / 255f);
			upBtn.transform.Find("Image").GetComponent<Image>().material =null;
		}
		else
		{
			upBtn.transform.Find("Text").GetComponent<Text>().color = new Color(75/255f, 75/255f, 75/255f);
			ImageGrey.OnImageGrey(upBtn.transform.Find("Image").GetComponent<Image>());
		}
	}

	IEnumerator barTween()
	{
		adsUping = true;
		// gap is a fiftieth of needExp at the start. For example, 1000 gives gap 20 and 50 steps
		// of at least 0.01 s each, while 1010 takes 51 steps.
		BigInteger gap = GameMgr.getInst().needExp / 50;
		while (true)
		{
			yield return new WaitForSeconds(0.01f);
			GameMgr.getInst().needExp -= gap;
			// The loop stops once needExp reaches or passes zero, which can leave it below zero by
			// less than one gap. It then clears adsUping.
			if (GameMgr.getInst().needExp <= 0)
			{
				adsUping = false;
				break;
			}
		}
	}
}
