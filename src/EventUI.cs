/*
 * Runs the timed boost offers and the list of active boosts. Start wires the offer button,
 * restores saved boosts without counting them again, and may start a countdown. When the countdown
 * ends, eventDownTime picks an event type and parks it in BeltScroll.curWaitEventType. The public
 * showEventBar then shows the button with a ten-second draining bar, which restarts the countdown
 * when it empties. Claiming goes through addEventAward, which sets scales on BeltScroll and adds a
 * BuffItem row; removeBuffItem undoes them. A one-second checkUpdate loop refreshes the
 * rewarded-video button and retries held offers.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventUI : MonoBehaviour
{

    /// <summary>
    /// Every startEventTime call overwrites this just before starting eventDownTime, and the
    /// coroutine reads it on its first step. The initial 30 is therefore never used as a wait on
    /// its own.
    /// </summary>
    private int waitEventTime = 30;//等待下次事件的时间
    private Button eventBtn;//事件按钮
    public EventBtnAds eventBtnAds;//广告按钮
    private Image eventBar;//事件时间条
    /// <summary>
    /// Each showEventBar call clears this first and sets it again only when it holds the offer
    /// back.
    /// </summary>
    private bool barAdsWait;
    public Transform buffItemTr;
    public Transform eventBuffTrLst;
    /// <summary>
    /// Rows for active boosts in on-screen order. setBuffItemPos stacks them by index.
    /// setSuperAccelerate and removeBuffItem search this list by type to decide which scales stay
    /// in force.
    /// </summary>
    private List<Transform> buffLstTr = new List<Transform>();
    /// <summary>
    /// Used to reschedule after an offer is skipped, expires or is blocked by level or super
    /// acceleration.
    /// </summary>
    private int gapEventTime = 90;//下次事件时间
    /// <summary>
    /// First wait in Start, used only when guideIndex is 5.
    /// </summary>
    private int gapStartEventTime = 30;

    private Image icon;//事件按钮icon
    private gameEventType curEventType;//当前事件类型
    /// <summary>
    /// True only between setSuperAccelerate and the end of its timed sequence. While it is set,
    /// eventDownTime and showEventBar reschedule instead of offering.
    /// </summary>
    private bool isSuperAccelerate = false;

    private BloomEffect bloomEffect;
    private RadialBlurEffect2 radialBlurEffect;

    void Start()
    {
        // These camera effects are switched on only while a super acceleration runs.
        bloomEffect = Camera.main.GetComponent<BloomEffect>();
        radialBlurEffect = Camera.main.GetComponent<RadialBlurEffect2>();

        eventBtn = transform.Find("eventBtn").GetComponent<Button>();
        eventBar = eventBtn.transform.Find("eventBar").GetComponent<Image>();
        // The button stays hidden until showEventBar decides an offer can be shown.
        eventBtn.gameObject.SetActive(false);
        eventBtn.onClick.AddListener(() =>
        {
            MusicControl.getInst().playSound(soundType.buttonClick);
            // Players who removed ads, or who have claimed fewer than two boosts, get the boost at
            // once. Otherwise a rewarded video is shown first if one is ready. If none is ready,
            // the boost is granted anyway and a different code is logged.
            if (!canShowAdsEventBar())
            {
                eventBtn.gameObject.SetActive(false);
                addEventAward(curEventType, GameMgr.getInst().createBuff(curEventType));
            }
            else
            {
                if (SDKSupervisorDemo._ins.HasVideoADS(2000))
                {
                    // The boost is granted only inside the video callback, so the button stays
                    // visible until it fires. The counter, guide and logging steps below run right
                    // away.
                    SDKSupervisorDemo._ins.ShowADS(2, 2000, delegate ()
                    {
                        eventBtn.gameObject.SetActive(false);
                        addEventAward(curEventType, GameMgr.getInst().createBuff(curEventType));
                        PlatformHelper.getInst().GABuffEvent(curEventType,2);
                    });
                }
                else
                {
                    eventBtn.gameObject.SetActive(false);
                    PlatformHelper.getInst().GABuffEvent(curEventType,3);
                    addEventAward(curEventType, GameMgr.getInst().createBuff(curEventType));
                }
            }
            // The counter is raised after canShowAdsEventBar has been read. With useBuffNum 0 the
            // claim is free and it becomes 1; with 1 it is free and becomes 2; with 2 the third
            // claim takes the video path.
            GameMgr.getInst().useBuffNum++;
            // At guide stage 4, claiming the offer finishes the step. The pointer came from
            // createGuide(5), so removeGuide stores 5 into guideIndex.
            if(GameMgr.getInst().guideIndex == 4 && GameUIMgr.getInst().guide.isGuiding())
            {
                GameUIMgr.getInst().guide.removeGuide();
                PlatformHelper.getInst().faceBookEvent("{\"type\":trutorial,\"success\":" + 1 + "}");
                PlatformHelper.getInst().GADesignEvent("Guide_Buff");
            }
            PlatformHelper.getInst().umengEventByName("buffClick");
            PlatformHelper.getInst().GABuffEvent(curEventType,1);
        });

        icon = eventBtn.transform.Find("buffIcon").GetComponent<Image>();

        // Only guide stages 4 and 5 start a countdown here, and stage 4 waits just 15 seconds. Any
        // other stage starts none from Start.
        if (GameMgr.getInst().guideIndex == 5)
        {
            startEventTime(gapStartEventTime);
        }
        else if(GameMgr.getInst().guideIndex == 4)
        {
            startEventTime(15);
        }

        //读取buff
        List<EventBuffInfo> buffLst = GameMgr.getInst().buffLst;
        // isStart true restores each saved boost: addBuffNum is skipped and no tip popup opens.
        foreach (var item in buffLst)
        {
            addEventAward(item.type, item, true);
        }

        // Applies the current subscription state once now, then again on every subscriptionEvent.
        subscriptionEventUpdate();
        GameMgr.getInst().subscriptionEvent += subscriptionEventUpdate;

        StartCoroutine(checkUpdate());
    }

    private void subscriptionEventUpdate()
    {
        // While subscribed, the ads boost is kept as a VIP entry. An existing entry is flagged and
        // its row refreshed. Otherwise one is made with createBuffByAds(999999) and added through
        // addEventAward, which also applies the ads sell-price scale.
        EventBuffInfo info = GameMgr.getInst().getEventBuffByType(gameEventType.ads);
        if (GameMgr.getInst().subscriptionState)
        {
            if (eventBtn.gameObject.activeSelf)  
            {
                // A visible offer is hidden unless vipAccelerateTime equals today's day string.
                if(GameMgr.getInst().vipAccelerateTime != GameDataUtils.getCurDayString())
                {
                    eventBtn.gameObject.SetActive(false);
                }
              
            }
            if(info != null)
            {
                if (!info.isVip)
                {
                    info.isVip = true;
                }
                updateBuffItem(info);
            }
            else
            {
                EventBuffInfo vipInfo = GameMgr.getInst().createBuffByAds(999999);
                addEventAward(gameEventType.ads, vipInfo, true);
                vipInfo.isVip = true;
                updateBuffItem(vipInfo);
            }
           
            // checkUpdate skips updateUI while subscribed, so the video button stays hidden.
            eventBtnAds.gameObject.SetActive(false);
        }
        else
        {
            // On losing the subscription, only an ads boost flagged as VIP is removed. Its price
            // scale is undone and GameMgr drops it through removeBuffItem.
            if(info != null && info.isVip)
            {
                foreach (var item in buffLstTr)
                {
                    if (item.GetComponent<BuffItem>().info == info)
                    {
                        removeBuffItem(item.GetComponent<BuffItem>());
                        break;
                    }
                }
            }
            StartCoroutine(checkUpdate());
        }
    }

    public void startEventTime(int waitTime)
    {
        waitEventTime = waitTime;
        StartCoroutine(eventDownTime());
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so enum values 2 to 5 are drawn. At guide
    /// stage 4 the choice is always superAccelerate. Below level 2, or during super acceleration,
    /// no event is made and the wait is re-armed with gapEventTime.
    /// </summary>
    IEnumerator eventDownTime()
    {
        yield return new WaitForSeconds(waitEventTime);
        if (GameMgr.getInst().level >= 2 && !isSuperAccelerate)
        {
            if (GameMgr.getInst().guideIndex == 4)
            {
                createEvent(gameEventType.superAccelerate);
            }
            else
            {
                createEvent((gameEventType)UnityEngine.Random.Range(2, 6));
            }
        }
        else
        {
            startEventTime(gapEventTime);
        }
    }

    private void createEvent(gameEventType type)
    {
        // The type is recorded only if no event is already waiting; otherwise it is dropped.
        // Either way no new countdown starts here.
        if (BeltScroll.getInst().curWaitEventType == gameEventType.unknow)
        {
            curEventType = type;
            BeltScroll.getInst().curWaitEventType = type;
        }
    }

    private bool canShowAdsEventBar()
    {
        // A video is required only when ads are not removed and at least two boosts have been
        // claimed.
        if (GameMgr.getInst().hasRemoveAds() || GameMgr.getInst().useBuffNum < 2)
        {
            return false;
        }
        return true;
    }

    public void showEventBar(gameEventType type)
    {
        barAdsWait = false;
        // A VIP super button or a running super acceleration turns the offer into another full
        // wait.
        if (GameUIMgr.getInst().subscriptionUI.vipSuperBtnActive() || isSuperAccelerate)
        {
            startEventTime(gapEventTime);
            return;
        }

        // No video ready for a player who must watch one (ads not removed): the offer is held, and
        // checkUpdate retries it every second through barAdsWait.
        if (!SDKSupervisorDemo._ins.HasVideoADS(1000) && !GameMgr.getInst().hasRemoveAds()
             &&GameMgr.getInst().useBuffNum > 2 && GameMgr.getInst().getBuffNum(curEventType) >= 1)
        {
            barAdsWait = true;
            return;
        }

        loadIcon(type);
        eventBtn.gameObject.SetActive(true);
        // The extra "Image" beside the bar is shown only when claiming needs a video.
        eventBar.transform.parent.Find("Image").gameObject.SetActive(canShowAdsEventBar());
        eventBar.fillAmount = 1;
        // The first offer shown during guide stage 4 gets a pointer on the button, unless one is
        // already active.
        if(GameMgr.getInst().guideIndex == 4 && !GameUIMgr.getInst().guide.isGuiding())
        {
              GameUIMgr.getInst().guide.createGuide(5, eventBtn.transform);
        }

        // A captured local is tweened from 1 to 0 over 10 seconds and copied to fillAmount on each
        // update. SetUpdate(true) makes it ignore Time.timeScale. A claim does not stop the tween,
        // so OnComplete still hides the button and restarts the countdown 10 seconds after
        // showing.
        float a = 1;
        DOTween.To(() =>
        {
            return a;
        }, (x) =>
        {
            a = x;
        }, 0, 10).OnUpdate(() =>
        {
            eventBar.fillAmount = a;
        }).SetUpdate(true).OnComplete(() =>
        {
            // Unlike removeGuide, clear drops an unused pointer without advancing guideIndex.
            if(GameMgr.getInst().guideIndex == 4 && GameUIMgr.getInst().guide.isGuiding())
            {
                GameUIMgr.getInst().guide.clear();
            }
            eventBtn.gameObject.SetActive(false);
            startEventTime(gapEventTime);
        });
        PlatformHelper.getInst().GABuffEvent(curEventType,0);
    }

    public bool havaNoUseBuff()
    {
        if (eventBtn.gameObject.activeSelf)
        {
            return true;
        }
        return false;
    }

    //加成
    public void addEventAward(gameEventType type, EventBuffInfo info,bool isStart = false)
    {
        // Restored boosts, with isStart true, are not counted again and skip the confirmation tip.
        if (!isStart)
        {
            GameMgr.getInst().addBuffNum(type);
        }
        switch (type)
        {
            case gameEventType.mysteriousGift:
                // The tip callback ignores its state argument; the gift row and flag are set once
                // the callback runs.
                if (isStart)
                {
                    createBuffItem(info);
                    BeltScroll.getInst().havaGiffBuff = true;
                }
                else
                {
                    GameUIMgr.getInst().openTip(TipType.mysteriousGift, (state) =>
                    {
                        createBuffItem(info);
                        BeltScroll.getInst().havaGiffBuff = true;
                    });
                }
                break;
            case gameEventType.mysteriousStatue:
                // The statue only opens a tip with its award time. It makes no row and changes no
                // scale.
                GameUIMgr.getInst().openTip(TipType.eventStatueTip, (state) =>
                {

                },Config.mysteriousStatue_awardTime);

                break;
            case gameEventType.productivityAccelerate:
                if (isStart)
                {
                    createBuffItem(info);
                    // Restoring sets the same productivity and x3 sell price as a new grant;
                    // removeBuffItem undoes the price with 1/3, so the two paths must stay in step.
                    BeltScroll.getInst().setProductivityScale(Config.productivityAccelerate_speedScale, 0);
                    // The last argument is passed false on every setSellPriceScale call in this
                    // class.
                    BeltScroll.getInst().setSellPriceScale(Config.productivityAccelerate_priceScale, 0,false);
                }
                else
                {
                    GameUIMgr.getInst().openTip(TipType.productivityAccelerate, (state) =>
                    {
                        createBuffItem(info);
                        BeltScroll.getInst().setProductivityScale(Config.productivityAccelerate_speedScale, 0);
                        BeltScroll.getInst().setSellPriceScale(Config.productivityAccelerate_priceScale, 0,false);
                    });
                }
                break;
            case gameEventType.superAccelerate:
                // Super acceleration makes no BuffItem, so it never appears in buffLstTr and
                // cannot be restored at start.
                GameUIMgr.getInst().openTip(TipType.superAccelerate, (state) =>
                {
                    setSuperAccelerate(Config.superAccelerate_time);
                });
                break;
            case gameEventType.virusAccelerate:
                if (isStart)
                {
                    createBuffItem(info);
                    BeltScroll.getInst().setSpeedScale(Config.virusAccelerate_SpeedScale, 0);
                }
                else
                {
                    GameUIMgr.getInst().openTip(TipType.virusAccelerate, (state) =>
                    {
                        createBuffItem(info);
                        BeltScroll.getInst().setSpeedScale(Config.virusAccelerate_SpeedScale, 0);
                    });
                }
                break;
            case gameEventType.ads:
                // The ads boost applies at once, with or without isStart, and opens no tip.
                createBuffItem(info);
                BeltScroll.getInst().setSellPriceScale(Config.bottomAds_priceScale, 0,false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets productivity, speed and sell-price scales and the camera effects, then undoes them
    /// after superTime seconds. Unlike the offer bar, this sequence is not set to ignore time
    /// scale.
    /// </summary>
    public void setSuperAccelerate(float superTime)
    {
        bloomEffect.enabled = true;
        radialBlurEffect.enabled = true;
        isSuperAccelerate = true;
        BeltScroll.getInst().setProductivityScale(Config.superAccelerate_productScale, 0);
        BeltScroll.getInst().setSpeedScale(Config.superAccelerate_speedScale, 0);
        BeltScroll.getInst().setSellPriceScale(Config.superAccelerate_priceScale,0,false);
        DOTween.Sequence().AppendInterval(superTime).AppendCallback(() =>
        {
            bloomEffect.enabled = false;
            radialBlurEffect.enabled = false;
            isSuperAccelerate = false;
            // A productivity or virus boost still listed keeps its own scale.
            BeltScroll.getInst().setProductivityScale(buffLstTr.Exists(t => t.GetComponent<BuffItem>().info.type == gameEventType.productivityAccelerate) ? Config.productivityAccelerate_speedScale : 0, 0);
            BeltScroll.getInst().setSpeedScale(buffLstTr.Exists(t => t.GetComponent<BuffItem>().info.type == gameEventType.virusAccelerate) ? Config.virusAccelerate_SpeedScale : 0, 0);
            BeltScroll.getInst().setSellPriceScale(0.25f, 0,false);
            // A rating prompt opens on every third count. At 3, 6 or 9 it opens; at 0, 4 or 5 it
            // does not.
            int logNum = GameMgr.getInst().superAccelerateNum;
            if (logNum > 0 && logNum % 3 == 0)
            {
                GameUIMgr.getInst().autoOpenEvaluateUI();
            }
        });
    }

    //创建buffItem
    private void createBuffItem(EventBuffInfo info)
    {
        // Each row is a clone of the buffItemTr template. Parenting with worldPositionStays false
        // keeps the template's local layout inside eventBuffTrLst.
        Transform itemClone = UnityEngine.Object.Instantiate(buffItemTr);
        itemClone.SetParent(eventBuffTrLst, false);
        itemClone.GetComponent<BuffItem>().init(info);
        buffLstTr.Add(itemClone);
        setBuffItemPos();
    }

    /// <summary>
    /// Rows are matched by EventBuffInfo reference. A match only refreshes its UI; otherwise a new
    /// row is created. No scale is applied on either path.
    /// </summary>
    public void updateBuffItem(EventBuffInfo info)
    {
     
            int buffLstTrLength = buffLstTr.Count;
            for(int i = 0; i < buffLstTrLength; i++)
            {
                BuffItem item = buffLstTr[i].GetComponent<BuffItem>();
                if (item.info == info)
                {
                    item.updateUI();
                    return;
                }
            }
            createBuffItem(info);
    }

    //删除buffItem
    public void removeBuffItem(BuffItem buffItem)
    {
        // The boost's scale is undone by type first. Then the row leaves buffLstTr, GameMgr drops
        // the info, the object is destroyed and the remaining rows are restacked.
        switch (buffItem.info.type)
        {
            case gameEventType.mysteriousGift:
                BeltScroll.getInst().havaGiffBuff = false;
                break;
            case gameEventType.productivityAccelerate:
                // A running super acceleration keeps its own scale.
                BeltScroll.getInst().setProductivityScale(isSuperAccelerate ? Config.superAccelerate_productScale : 0, 0);
                BeltScroll.getInst().setSellPriceScale(1f / Config.productivityAccelerate_priceScale, 0, false);
                break;
            case gameEventType.virusAccelerate:
                // Back to the super acceleration speed if one is running, else 0.
                BeltScroll.getInst().setSpeedScale(isSuperAccelerate ? Config.superAccelerate_speedScale : 0, 0);
                break;
            case gameEventType.ads:
                BeltScroll.getInst().setSellPriceScale(0.5f, 0,false);
                break;
            default:
                break;
        }

        buffLstTr.Remove(buffItem.transform);
        GameMgr.getInst().removeBuff(buffItem.info);
        Destroy(buffItem.gameObject);
        setBuffItemPos();
    }

    private void setBuffItemPos()
    {
        
        // Rows climb 221 units apiece from (34, 17). Index 2, for example, sits at y = 17 + 2 ×
        // 221 = 459.
        Vector2 oriPos = new Vector2(34f, 17f);
        for(int i = 0; i < buffLstTr.Count; i++)
        {
            buffLstTr[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(oriPos.x, oriPos.y + i * 221);
        }
    }


    /// <summary>
    /// Loops for the object's lifetime. WaitForSeconds uses scaled time, so the loop slows or stops
    /// with Time.timeScale.
    /// </summary>
    public IEnumerator checkUpdate()
    {
        while (true)
        {
            if (!GameMgr.getInst().subscriptionState)
            {
                updateUI();
            }
            if (barAdsWait)
            {
                showEventBar(curEventType);
            }
            yield return new WaitForSeconds(1);

        }
    }

    public void updateUI()
    {
        // The video button is handled only from guide stage 5 on. While hidden and a video is
        // ready, the ads boost's times picks the value passed on: no boost gives 5, under 290
        // gives 30, and above 300 but under 1790 gives 60. Any other value, such as 295 or 2000,
        // leaves it hidden.
        if (GameMgr.getInst().guideIndex >= 5)
        {
            if (!eventBtnAds.gameObject.activeSelf)
            {
                if (SDKSupervisorDemo._ins.HasVideoADS(1000))
                {
                    setEventAdsBtnInteractable(true);
                    EventBuffInfo info = GameMgr.getInst().getEventBuffByType(gameEventType.ads);
                    if (info == null)
                    {
                        eventBtnAds.gameObject.SetActive(true);
                        eventBtnAds.updateUI(5);
                    }
                    else if (info.times < 290)
                    {
                        eventBtnAds.gameObject.SetActive(true);
                        eventBtnAds.updateUI(30);
                    }
                    else if (info.times > 300 && info.times < 1790)
                    {
                        eventBtnAds.gameObject.SetActive(true);
                        eventBtnAds.updateUI(60);
                    }
                }
            }
            else
            {
                // Once shown, the button only follows video availability, switching between
                // enabled and greyed each second.
                if (SDKSupervisorDemo._ins.HasVideoADS(1000))
                {
                    setEventAdsBtnInteractable(true);
                }
                else
                {
                    setEventAdsBtnInteractable(false);
                }
            }

        }
    }

    /// <summary>
    /// Enables or greys the video button and its four labels. Setting an Image material to null
    /// restores Unity's default UI material, which undoes ImageGrey.
    /// </summary>
    private void setEventAdsBtnInteractable(bool b)
    {
        eventBtnAds.GetComponent<Button>().interactable = b;
        if (b)
        {
            eventBtnAds.transform.Find("Text").GetComponent<Text>().color = new Color(207f / 255f, 93f / 255f, 7f / 255f);
            eventBtnAds.transform.Find("timeText").GetComponent<Text>().color = new Color(207f / 255f, 93f / 255f, 7f / 255f);
            eventBtnAds.transform.Find("Text (1)").GetComponent<Text>().color = new Color(207f / 255f, 93f / 255f, 7f / 255f);
            eventBtnAds.transform.Find("timeText (1)").GetComponent<Text>().color = new Color(207f / 255f, 93f / 255f, 7f / 255f);
            eventBtnAds.transform.Find("Image").GetComponent<Image>().material = null;
            eventBtnAds.transform.Find("Image (1)").GetComponent<Image>().material = null;
        }
        else
        {
            eventBtnAds.transform.Find("Text").GetComponent<Text>().color = new Color(75f / 255f, 75f / 255f, 75f / 255f);
            eventBtnAds.transform.Find("timeText").GetComponent<Text>().color = new Color(75f / 255f, 75f / 255f, 75f / 255f);
            eventBtnAds.transform.Find("Text (1)").GetComponent<Text>().color = new Color(75f / 255f, 75f / 255f, 75f / 255f);
            eventBtnAds.transform.Find("timeText (1)").GetComponent<Text>().color = new Color(75f / 255f, 75f / 255f, 75f / 255f);
            ImageGrey.OnImageGrey(eventBtnAds.transform.Find("Image").GetComponent<Image>());
            ImageGrey.OnImageGrey(eventBtnAds.transform.Find("Image (1)").GetComponent<Image>());
        }
    }

    /// <summary>
    /// Shows the video button after the delay without checking whether a video is ready.
    /// </summary>
    public void delayShowEventBtnAds(float delayTime, int times)
    {
        StartCoroutine(startDelayShowEventBtnAds(delayTime, times));
    }

    public IEnumerator startDelayShowEventBtnAds(float delayTime, int times)
    {
        yield return new WaitForSeconds(delayTime);
        eventBtnAds.gameObject.SetActive(true);
        eventBtnAds.updateUI(times);
    }

    private void loadIcon(gameEventType type)
    {
        // "emoji" stays as the icon for any type without its own case, such as ads.
        string name = "emoji";
        switch (type)
        {
            case gameEventType.mysteriousGift:
                name = "bouns_03";
                break;
            case gameEventType.mysteriousStatue:
                name = "bouns_05";
                break;
            case gameEventType.productivityAccelerate:
                name = "bouns_02";
                break;
            case gameEventType.superAccelerate:
                name = "bouns_04";
                break;
            case gameEventType.virusAccelerate:
                name = "bouns_01";
                break;
            default:
                break;
        }
        // Resources.Load returns null for a missing asset, leaving the icon without a sprite.
        icon.sprite = Resources.Load("Icon/" + name, typeof(Sprite)) as Sprite;
    }
}
