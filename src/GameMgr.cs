/*
 * Holds the running player state and the rules that change it: level, gold and remaining
 * experience as BigIntegers, engine records keyed by id, timed buffs and assorted counters. Awake
 * copies every field from ArchiveMgr's current Archive and reads GameDataMgr's tables, so both
 * must be ready before it runs; save writes the same fields back. Gold and experience are linked:
 * gaining gold through addGold lowers needExp, and once needExp reaches zero upGradeLevel moves to
 * the next level's row and may create and unlock an engine. The remaining helpers compute prices,
 * speeds and offline earnings, and they format large numbers with suffixes from unitLst.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameMgr : MonoBehaviour
{
    #region event callback
    public delegate void BeltUpBtnEvent(int id, BeltUpType type);
    #endregion

    #region event

    public BeltUpBtnEvent beltUpBtnEvent;

    public delegate void LanguageEvent(string dataStr);
    public LanguageEvent languageEvent;

    public CommonWorkFlow.Callback subscriptionEvent;
    #endregion
    /// <summary>
    /// 等级
    /// </summary>
    [HideInInspector]
    public int level;

    /// <summary>
    /// 等级上限
    /// </summary>
    [HideInInspector]
    public int maxLevel;

    /// <summary>
    /// 上一级要升级所需的exp 升级时得到
    /// </summary>
    [HideInInspector]
    public LevelInfo curLevelInfo;

    private BigInteger _gold;
    /// <summary>
    /// 金币总数
    /// </summary>
    public BigInteger gold
    {
        get
        {
            return _gold;
        }
        set
        {
            _gold = value;
        }
    }

    /// <summary>
    /// Experience still missing before the next level. It counts down from maxExp to zero rather
    /// than up.
    /// </summary>
    private BigInteger _needExp;

    public BigInteger needExp
    {
        get
        {
            return _needExp;
        }
        set
        {
            _needExp = value;
        }
    }

    /// <summary>
    /// Full experience requirement of the current level, used as the denominator of the progress
    /// bar.
    /// </summary>
    private BigInteger maxExp;

    /// <summary>
    /// Number of three-digit groups that getUpLevelBarValue divides out of both values before it
    /// converts them to int.
    /// </summary>
    private int expUnit;

    /// <summary>
    /// 在线buff数据容器
    /// </summary>
    [HideInInspector]
    public List<EventBuffInfo> buffLst;

    /// <summary>
    /// 登陆次数
    /// </summary>
    [HideInInspector]
    public int loginNum;

    #region offline

    /// <summary>
    /// 关闭游戏时的时间
    /// </summary>
    private long lastOffLineTime;

    #endregion

    #region lvOnline

    /// <summary>
    /// 升级内时间
    /// </summary>
    [HideInInspector]
    public float lvOnlineTime;

    #endregion

    /// <summary>
    /// After Awake this is the archive's own dictionary object unless that one was null, and save
    /// hands the same object back.
    /// </summary>
    private Dictionary<int, EngineInfo> engineDic = new Dictionary<int, EngineInfo>();

    /// <summary>
    /// 单位容器
    /// </summary>
    public List<string> unitLst;

    #region offline

    /// <summary>
    /// Offline seconds plus the part of them covered by the newest ads buff, as computed by
    /// setOfflineSecond.
    /// </summary>
    [HideInInspector]
    public int offLineBuffSecond;

    [HideInInspector]
    public int offLineSecond;

    #endregion offline

    /// <summary>
    /// 记录当前进度下拉视频的进度
    /// </summary>
    [HideInInspector]
    public int guideIndex;

    /// <summary>
    /// 用了多少个buff
    /// </summary>
    [HideInInspector]
    public int useBuffNum = 0;

    /// <summary>
    /// 隐私协议是否同意
    /// </summary>
    [HideInInspector]
    public bool secretAgree;

    /// <summary>
    /// 订阅状态
    /// </summary>
    [HideInInspector]
    public bool subscriptionState;

    /// <summary>
    /// 病毒加速点击次数
    /// </summary>
    [HideInInspector]
    public int virusAccelerateNum;

    /// <summary>
    /// 生产力加速点击次数
    /// </summary>
    [HideInInspector]
    public int productivityAccelerateNum;

    /// <summary>
    /// 神秘礼物点击次数
    /// </summary>
    [HideInInspector]
    public int mysteriousGiftNum;

    /// <summary>
    /// 加速加速点击次数
    /// </summary>
    [HideInInspector]
    public int superAccelerateNum;

    /// <summary>
    /// 神秘雕像点击次数
    /// </summary>
    [HideInInspector]
    public int mysteriousStatueNum;

    /// <summary>
    /// 是不是好评玩家
    /// </summary>
    [HideInInspector]
    public bool isEvaluate;

    /// <summary>
    /// 拒绝评价次数
    /// </summary>
    public int rejectEvaluateNum;

    /// <summary>
    /// 是否移除广告
    /// </summary>
    public bool isRemoveAds = false;

    /// <summary>
    /// vip加速的时间
    /// </summary>
    [HideInInspector]
    public string vipAccelerateTime = string.Empty;

    /// <summary>
    /// 前进行自动打开评价的时间
    /// </summary>
    public string preAutoOpenEvaluateTime = string.Empty;

    #region sync ui
    /// <summary>
    /// Highest id among unlocked engines, found in Awake. It starts at 1, so an archive with no
    /// unlocked engine still reports 1.
    /// </summary>
    [HideInInspector]
    public int maxUnlockEngineID = 1;  
    #endregion

    /// <summary>
    /// 全局控制
    /// </summary>
    [HideInInspector]
    public bool canControl = true;
    /// <summary>
    /// 单次判断参数
    /// </summary>
    private string tmpStr;

    private static GameMgr inst;
    public int dragNum;
    public int upEngineNum;
    public int playTime;
    private double _preInterstitialAdsTimes;
    public double preInterstitialAdsTimes
    {
        get
        {
            return _preInterstitialAdsTimes;
        }
        set
        {
            _preInterstitialAdsTimes = value;
        }
    }
    public static GameMgr getInst()
    {
        return inst;
    }
    void Awake()
    {
        preInterstitialAdsTimes = 0;
        // The instance must be set before the loading below, because LevelInfo.getExp goes through
        // GameMgr.getInst().getBigInteger.
        inst = this;
        unitLst = GameDataMgr.getInst().unitData.unitAllData;
        Archive curArchive = ArchiveMgr.getInst().curArchive;

        level = curArchive.level;
        // gold and needExp are stored in the archive as base-10 strings and parsed here.
        gold = new BigInteger(curArchive.gold, 10);
        engineDic = curArchive.engineDic;
        if (engineDic == null)
        {
            engineDic = new Dictionary<int, EngineInfo>();
        }

        buffLst = curArchive.buffLst;
        if (buffLst == null)
        {
            buffLst = new List<EventBuffInfo>();
        }

        lastOffLineTime = curArchive.lastOffLineTime;
        needExp = new BigInteger(curArchive.needExp, 10);
        lvOnlineTime = curArchive.lvOnlineTime;
        guideIndex = curArchive.guideIndex;
        useBuffNum = curArchive.useBuffNum;
        secretAgree = curArchive.secretAgree;
        subscriptionState = curArchive.subscriptionState;
        vipAccelerateTime = curArchive.vipAccelerateTime;
        virusAccelerateNum = curArchive.virusAccelerateNum;
        productivityAccelerateNum = curArchive.productivityAccelerateNum;
        mysteriousGiftNum = curArchive.mysteriousGiftNum;
        superAccelerateNum = curArchive.superAccelerateNum;
        mysteriousStatueNum = curArchive.mysteriousStatueNum;
        isEvaluate = curArchive.isEvaluate;
        rejectEvaluateNum = curArchive.rejectEvaluateNum;
        isRemoveAds = curArchive.isRemoveAds;
        preAutoOpenEvaluateTime = curArchive.preAutoOpenEvaluateTime;
        // maxLevel is the number of rows in the level table, not the largest level value found in
        // them.
        maxLevel = GameDataMgr.getInst().levelData.allData.Count;
        // The saved level must have a row in the table. getConfigByLv returns null otherwise, and
        // the next line would then throw.
        curLevelInfo = GameDataMgr.getInst().levelData.getConfigByLv(level);
        maxExp = curLevelInfo.getExp();
        expUnit = curLevelInfo.expUnit;
        foreach (EngineInfo info in engineDic.Values)
        {
            if (info.state == BeltState.unlock && info.id > maxUnlockEngineID)
            {
                maxUnlockEngineID = info.id;
            }
        }
        loginNum = curArchive.loginNum;
        // loginNum includes this launch, so a value of 1 marks the first run.
        loginNum++;
        // On the first run, gold is reset to 0 and the offline clock starts now, so no offline
        // time accrues. needExp is filled from the level row, and engine 1 is created already
        // unlocked.
        if (loginNum == 1)
        {
            gold = 0;
            lastOffLineTime = GameDataUtils.getCurTicks();
            needExp = curLevelInfo.getExp();
            EngineInfo info = createEngineInfo(1);
            info.state = BeltState.unlock;

            PlatformHelper.getInst().umengLevel(2, 1);
            curArchive.preLoginDay = GameDataUtils.getCurDayString();
            curArchive.loginDay = 1;
        }
        else
        {
            string curLoginDay = GameDataUtils.getCurDayString();
            // On a new calendar day loginDay grows by one. Within seven days of the archive's
            // birthDay (parsed as yyyyMMdd), a daily login event is also sent with the day count,
            // level and maxUnlockEngineID.
            if (curLoginDay != curArchive.preLoginDay) //计算长线登录
            {
                curArchive.loginDay++;
                DateTime birthDay = DateTime.ParseExact(curArchive.birthDay, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture);
                int birthDayNum = DateTime.Now.Subtract(birthDay).Days;
                if (birthDayNum <= 7)
                {
                    PlatformHelper.getInst().AGEverydayLoginEvent(birthDayNum, level, maxUnlockEngineID);
                }
            }
            // Stored on every launch so that a second launch on the same day is not counted again.
            curArchive.preLoginDay = curLoginDay;
        }
        // Runs after the first-run branch has set lastOffLineTime, so a first run measures an
        // offline span of about zero.
        setOfflineSecond();
    }

    void Start()
    {
        playTime = 0;
        StartCoroutine(timeCount());
    }


    /// <summary>
    /// Counts whole seconds of play from Start. Both checks use ==, so each fires only on that
    /// exact second; if Config.startEvaluateTime were 600, only the first branch would run.
    /// </summary>
    private IEnumerator timeCount()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            playTime++;
            if (playTime == Config.startEvaluateTime)
            {
                GameUIMgr.getInst().autoOpenEvaluateUIWait();
            }
            else if (playTime == 600)
            {
                GameUIMgr.getInst().autoOpenEvaluateUI();
            }
        }
    }

    public void setOfflineSecond()
    {
        // A tick is 100 ns, so 36,000,000,000 ticks becomes 3600 seconds.
        TimeSpan ts = new TimeSpan(GameDataUtils.getCurTicks() - lastOffLineTime);
        offLineSecond = (int)ts.TotalSeconds;
        offLineBuffSecond = offLineSecond;
        Debug.Log(">>>>>>>>>>>>>>>>>setOfflineSecond:" + offLineSecond);

        // Buffs are adjusted only when the offline span reaches Config.offlineEarnSecond; shorter
        // absences leave buffLst and lastOffLineTime untouched.
        if (offLineSecond >= Config.offlineEarnSecond) //计算离线的时间buff
        {
            int curCount = buffLst.Count;
            // Scans from the end, so the most recently added ads buff is used, and its remaining
            // time caps the bonus. With 3600 s offline, a buff with 1000 s left gives 4600, and
            // one with 5000 s left gives 7200.
            for (int i = curCount - 1; i >= 0; i--)
            {
                if (buffLst[i].type == gameEventType.ads)
                {
                    if (buffLst[i].times >= offLineSecond)
                    {
                        offLineBuffSecond += offLineSecond;
                    }
                    else
                    {
                        offLineBuffSecond += buffLst[i].times;
                    }
                    break;
                }
            }

            // Restarting the clock here means an immediate second call finds no offline time.
            lastOffLineTime = GameDataUtils.getCurTicks();
            int tmpCount = buffLst.Count;
            for (int i = tmpCount - 1; i >= 0; i--) //去除当前buff中不是广告buff类型的
            {
                if (buffLst[i].type == gameEventType.ads)
                {
                    // Ads buffs lose the whole offline span and are removed only once they go
                    // below zero, so a buff left at exactly 0 stays in the list.
                    buffLst[i].times = buffLst[i].times - offLineSecond;
                    if (buffLst[i].times < 0)
                    {
                        buffLst.RemoveAt(i);
                    }
                }
                else
                {
                    buffLst.RemoveAt(i);
                }
            }
            
        }
    }

    /// <summary>
    /// 加减金币
    /// </summary>
    /// <param name="num"></param>
    public void addGold(BigInteger num, bool exp = true)
    {
        // A negative num spends gold, with a floor at 0. Only a positive gain with exp true also
        // lowers needExp by the same amount.
        gold = gold + num;
        gold = gold < 0 ? 0 : gold;

        if(num > 0 && exp)
        {
            addExp(-num);
        }
    }
    /// <summary>
    /// 加减经验
    /// </summary>
    /// <param name="num"></param>
    public void addExp(BigInteger num)
    {
        // num is added to the remaining requirement, so callers pass a negative value to make
        // progress; the result is clamped at 0.
        needExp = needExp + num;
        needExp = needExp < 0 ? 0 : needExp;
    }

    /// <summary>
    /// Deducts only when gold covers the whole amount. Otherwise gold is untouched and false is
    /// returned; canBuy makes the same test without deducting.
    /// </summary>
    public bool buy(BigInteger num)
    {
        if (gold - num >= 0)
        {
            gold = gold - num;
            return true;
        }
        return false;
    }

    public bool canBuy(BigInteger num)
    {
        if (num <= gold)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断等级可否提升
    /// </summary>
    public bool upGradeLevel()
    {
        // Moving to the next row resets both maxExp and needExp to the full requirement. No
        // surplus carries over, since needExp was already clamped at 0.
        if (canUpLevel())
        {
            level++;
            curLevelInfo = GameDataMgr.getInst().levelData.getConfigByLv(level);
            maxExp = needExp = curLevelInfo.getExp();
            expUnit = curLevelInfo.expUnit;
            // If the new level's row names an engine that has not been created yet, it is created
            // and unlocked in BeltScroll. Otherwise the next two levels are checked, and the first
            // one with an uncreated engine gets it created early, tagged with that future level.
            if (curLevelInfo.unlockBeltID > 0 && getEngineInfo(curLevelInfo.unlockBeltID) == null)
            {
                createEngineInfo(curLevelInfo.unlockBeltID);
                BeltScroll.getInst().unlockEngine(curLevelInfo.unlockBeltID, level);
            }
            else
            {
                for (int i = 1; i < 3; i++)
                {
                    // A future level's row, read apart from curLevelInfo. Near maxLevel, level + i
                    // may have no row: it is skipped.
                    LevelInfo nextInfo = GameDataMgr.getInst().levelData.getConfigByLv(level + i);
                    if (nextInfo != null && nextInfo.unlockBeltID > 0 && getEngineInfo(nextInfo.unlockBeltID) == null)
                    {
                        createEngineInfo(nextInfo.unlockBeltID);
                        BeltScroll.getInst().unlockEngine(nextInfo.unlockBeltID, level + i);
                        break;
                    }
                }
            }

            // Time spent within a level restarts at each level-up.
            lvOnlineTime = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unlocks only the first table entry, in table order, whose belt id is above curbeltID and
    /// whose level has been reached or whose info upGradeLevel's look-ahead has already made.
    /// </summary>
    public void checkNextEngineCanUnlock(int curbeltID)
    {
        List<LevelInfo> lvLst = GameDataMgr.getInst().levelData.allData;
        foreach (LevelInfo tmpInfo in lvLst)
        {
            // Unlike upGradeLevel, this only asks BeltScroll to unlock the engine and never
            // creates the EngineInfo.
            if (tmpInfo.unlockBeltID > curbeltID && (tmpInfo.level <= level || getEngineInfo(tmpInfo.unlockBeltID) != null))
            {
                BeltScroll.getInst().unlockEngine(tmpInfo.unlockBeltID, tmpInfo.level);
                break;
            }
        }
    }

    /// <summary>
    /// Needs both a level below maxLevel and needExp at zero. addExp's clamp keeps needExp from
    /// going below 0.
    /// </summary>
    public bool canUpLevel()
    {
        if (level < maxLevel && needExp <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Offered from level 12 onward on every fourth level (12, 16, 20 and so on), when a video ad
    /// is available or the subscription is active.
    /// </summary>
    public bool canAdsUpLevel()
    {
        if ((SDKSupervisorDemo._ins.HasVideoADS(1000) || subscriptionState) &&
            level >= 12 && level % 4 == 0)
        {
            return true;
        }
        return false;
    }

    public bool isMaxUnlockEngine(int id)
    {
        return id == maxUnlockEngineID;
    }

    /// <summary>
    /// Both values are divided by 1000^expUnit and truncated to int before dividing. With maxExp
    /// 5,000,000, needExp 2,000,000 and expUnit 2, this gives 3 / 5 = 0.6.
    /// </summary>
    public float getUpLevelBarValue()
    {
        return getIntByUnit(maxExp - needExp, expUnit) * 1.0f / getIntByUnit(maxExp, expUnit);
    }

    public void upGradeEngine(int id, BeltUpType type, int upLvNum, BigInteger gold)
    {
        // The indexer throws if the engine was never created.
        EngineInfo info = engineDic[id];
        bool bought = buy(gold);
        if (bought)
        {
            switch (type)
            {
                case BeltUpType.earn:
                    info.earnLv += upLvNum;
                    break;
                case BeltUpType.productivity:
                    info.productivityLv += upLvNum;
                    break;
                case BeltUpType.beltSpeed:
                    info.beltLv += upLvNum;
                    break;
                default:
                    break;
            }
        }
        // upEngineNum counts bought one-level upgrades; the UI refresh happens even when the
        // purchase failed.
        if (upLvNum == 1 && bought)
        {
            upEngineNum++;
        }

        BeltScroll.getInst().updateEngine(id, type);
    }

    /// <summary>
    /// The base cost is quadratic in lv and is truncated to long, then multiplied by 10^id for
    /// every engine except 1. For example, earn at lv 2 costs 40 + 100 + 250 = 390, which becomes
    /// 390,000 for engine 3.
    /// </summary>
    public BigInteger getBeltUpNeedGold(int id, BeltUpType type, int lv)
    {
        BigInteger gold;
        if (type == BeltUpType.earn)
        {
            gold = (long)(10f * Mathf.Pow(lv, 2) + 50 * lv + 250); //加力
        }
        else if (type == BeltUpType.productivity)
        {
            gold = (long)(8 * Mathf.Pow(lv, 2) + 20 * lv + 200);
        }
        else
        {
            gold = (long)(8 * Mathf.Pow(lv, 2) + 10 * lv + 50); //网速
        }

        if (id != 1)
        {
            gold *= new BigInteger(10).pow(id);
        }
        return gold;
    }

    /// <summary>
    /// Counts every created engine, locked or not; getCanUnlockEngineNum returns the same count.
    /// </summary>
    public int getOpenEngineNum()
    {
        return engineDic.Count;
    }

    public int getUnlockEngineNum()
    {
        int num = 0;
        foreach(var kvp in engineDic)
        {
            if (kvp.Value.state == BeltState.unlock)
            {
                num++;
            }
        }

        return num;
    }

    public int getCanUnlockEngineNum()
    {
        return engineDic.Count;
    }

    /// <summary>
    /// Returns false only when the engine is not unlocked and its predecessor id exists but is not
    /// unlocked either. An unlocked engine, or one with no predecessor record, gives true. The
    /// first indexer throws when id is missing.
    /// </summary>
    public bool isCanUnlockEngine(int id)
    {
        if (engineDic[id].state != BeltState.unlock)
        {
            if (engineDic.ContainsKey(id - 1))
            {
                if (engineDic[id - 1].state == BeltState.unlock)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        return true;
    }

    public EngineInfo getEngineInfo(int id)
    {
        if (engineDic.ContainsKey(id))
        {
            return engineDic[id];
        }
        return null;
    }

    /// <summary>
    /// A new engine starts with all three levels at 1 and state normal. Dictionary.Add throws on a
    /// duplicate id, which is why callers check getEngineInfo first.
    /// </summary>
    public EngineInfo createEngineInfo(int id)
    {
        EngineInfo info = new EngineInfo();
        info.id = id;
        info.beltLv = 1;
        info.earnLv = 1;
        info.productivityLv = 1;
        info.state = BeltState.normal;
        info.unlockAdsNum = 0;
        engineDic.Add(id, info);
        return info;
    }

    /// <summary>
    /// Only three types have a configured duration; any other type returns null and adds nothing.
    /// times counts down (setOfflineSecond subtracts from it), while totalTime keeps the original
    /// duration.
    /// </summary>
    public EventBuffInfo createBuff(gameEventType type)
    {
        int time = 0;
        switch (type)
        {
            case gameEventType.mysteriousGift:
                time = Config.mysteriousGift_time;
                break;
            case gameEventType.productivityAccelerate:
                time = Config.productivityAccelerate_time;
                break;
            case gameEventType.virusAccelerate:
                time = Config.virusAccelerate_time;
                break;
            default:
                return null;
        }
        EventBuffInfo buff = new EventBuffInfo();
        buff.type = type;
        buff.totalTime = buff.times = time;
        buffLst.Add(buff);
        return buff;
    }

    public EventBuffInfo createBuffByAds(int times)
    {
        EventBuffInfo buff = new EventBuffInfo();
        buff.type = gameEventType.ads;
        buff.totalTime = buff.times = times;
        buffLst.Add(buff);
        return buff;
    }

    public EventBuffInfo getEventBuffByType(gameEventType type)
    {
        int tmpCount = buffLst.Count;
        for (int i = 0; i < tmpCount; i++)
        {
            if (buffLst[i].type == gameEventType.ads)
            {
                return buffLst[i];
            }
        }
        return null;
    }

    public void removeBuff(EventBuffInfo info)
    {
        buffLst.Remove(info);
    }


    /// <summary>
    /// Types without a counter are ignored here, and getBuffNum returns 0 for them.
    /// </summary>
    public void addBuffNum(gameEventType type)
    {
        switch (type)
        {
            case gameEventType.mysteriousGift:
                mysteriousGiftNum++;
                break;
            case gameEventType.mysteriousStatue:
                mysteriousStatueNum++;
                break;
            case gameEventType.productivityAccelerate:
                productivityAccelerateNum++;
                break;
            case gameEventType.superAccelerate:
                superAccelerateNum++;
                break;
            case gameEventType.virusAccelerate:
                virusAccelerateNum++;
                break;
            default:
                break;
        }
    }

    public int getBuffNum(gameEventType type)
    {
        int num = 0;
        switch (type)
        {
            case gameEventType.mysteriousGift:
                num = mysteriousGiftNum;
                break;
            case gameEventType.mysteriousStatue:
                num = mysteriousStatueNum;
                break;
            case gameEventType.productivityAccelerate:
                num = productivityAccelerateNum;
                break;
            case gameEventType.superAccelerate:
                num = superAccelerateNum;
                break;
            case gameEventType.virusAccelerate:
                num = virusAccelerateNum;
                break;
            default:
                break;
        }
        return num;
    }

    /// <summary>
    /// Rises by 6 per level from 20 at lv 1, so lv 5 gives 44.
    /// </summary>
    public int getProductivity(int lv)
    {
        return 20 + (lv - 1) * 6;
    }

    /// <summary>
    /// The value is negative and grows in magnitude by 0.038 per level: lv 1 gives -0.638.
    /// </summary>
    public float getBeltSpeed(int lv)
    {
        return -0.6f - 0.038f * lv;
    }

    /// <summary>
    /// 100 × lv × 10^(id-1). Engine 1's shortcut matches the general formula, and id 3 at lv 2
    /// gives 200 × 100 = 20,000.
    /// </summary>
    public BigInteger getSellPrice(int id, int lv)
    {
        if (id == 1) return 100 * lv;
        return 100 * lv * new BigInteger(10).pow(id - 1);
    }

    /// <summary>
    /// Looks for an unlocked engine starting from the end of engineDic's values, then returns price
    /// × productivity × seconds / 240. With id 1, earnLv 2 and productivityLv 1 over 480 s, that is
    /// 200 × 20 × 480 / 240 = 8,000.
    /// </summary>
    public BigInteger getOffLineGold(int times)
    {
        List<EngineInfo> engineLst = new List<EngineInfo>(engineDic.Values);
        EngineInfo info = null;

        int engineCount = engineLst.Count;
        for (int i = engineCount - 1; i >= 0; i--)
        {
            info = engineLst[i];
            if (info.state == BeltState.unlock)
            {
                break;
            }
        }

        if (info != null)
        {
            BigInteger price = getSellPrice(info.id, info.earnLv);
            BigInteger curProductivity = getProductivity(info.productivityLv);

            return price * curProductivity * times / new BigInteger(4 * 60);
        }
        return new BigInteger(0);
    }

    public void sendBeltUpBtnEvent(int id, BeltUpType type)
    {
        if (beltUpBtnEvent != null)
        {
            beltUpBtnEvent(id, type);
        }
    }

    /// <summary>
    /// 获取金币单位
    /// </summary>
    /// <param name="num"></param>
    /// <param name="unitNum"></param>
    /// <returns></returns>
    public BigInteger getBigInteger(int num, int unitNum)
    {
        // num × 1000^unitNum, so (5, 2) gives 5,000,000.
        return num * new BigInteger(10).pow(unitNum * 3);
    }

    /// <summary>
    /// Keeps the leading 1 to 3 digits and replaces the rest with the suffix at index (digit groups
    /// − 1). For 1,234,567 (7 digits) the index is ceil(7/3) − 1 = 2, giving "1" + unitLst[2].
    /// Numbers beyond the suffix list are returned unabbreviated.
    /// </summary>
    public string getUnitString(BigInteger bigNum)
    {
        tmpStr = bigNum.ToString();
        int tmpInt = Mathf.CeilToInt(tmpStr.Length / 3.0f) - 1;

        if (tmpInt >= unitLst.Count)
        {
            Debug.LogWarning(">>>>>>>>>>>>>>>out range max unit!!!!!!!!!!!!");
            return tmpStr;
        }

        tmpStr = tmpStr.Substring(0, tmpStr.Length - tmpInt * 3) + unitLst[tmpInt];

        return tmpStr;
    }


    /// <summary>
    /// Keeps one extra digit as a decimal and drops it when it is 0. For example, 1,234,567 becomes
    /// "1.2" + unitLst[2] and 1,034,567 becomes "1" + unitLst[2]. Numbers of up to three digits get
    /// unitLst[0] appended.
    /// </summary>
    public string getUnitOnePointString(BigInteger bigNum)
    {
        tmpStr = bigNum.ToString();
        int tmpInt = Mathf.CeilToInt(tmpStr.Length / 3.0f) - 1;

        if (tmpInt >= unitLst.Count)
        {
            Debug.LogWarning(">>>>>>>>>>>>>>>out range max unit!!!!!!!!!!!!");
            return tmpStr;
        }

        if (tmpStr.Length > 3)
        {
            tmpStr = tmpStr.Substring(0, tmpStr.Length - tmpInt * 3 + 1);
            tmpStr = tmpStr.Substring(tmpStr.Length - 1, 1) == "0" ? tmpStr.Substring(0, tmpStr.Length - 1) : tmpStr.Insert(tmpStr.Length - 1, ".");
        }

        return tmpStr + unitLst[tmpInt];
    }

    /// <summary>
    /// Keeps needUnitNum comma-separated groups and suffixes the rest, so 1,234,567,890 with
    /// needUnitNum 2 gives "1,234" + unitLst[2]. When no suffix applies, the whole number is
    /// comma-grouped. The "+ i" in the insert position skips commas already added: "1234567"
    /// becomes "1234,567" and then "1,234,567".
    /// </summary>
    public string getUnitSpaceString(BigInteger bigNum, int needUnitNum)
    {
        tmpStr = bigNum.ToString();
        int curUnitNum = Mathf.CeilToInt(tmpStr.Length / 3.0f);
        int tmpUnitNum = curUnitNum - needUnitNum;

        if (tmpUnitNum >= unitLst.Count || tmpUnitNum <= 0)
        {
            if (tmpStr.Length > 3)
            {
                for (int i = 0; i < curUnitNum - 1; i++)
                {
                    tmpStr = tmpStr.Insert(tmpStr.Length - (3 * (i + 1) + i), ",");
                }
            }

            return tmpStr;
        }

        tmpStr = tmpStr.Substring(0, tmpStr.Length - tmpUnitNum * 3);
        for (int i = 0; i < needUnitNum - 1; i++)
        {
            tmpStr = tmpStr.Insert(tmpStr.Length - (3 * (i + 1) + i), ",");
        }
        return tmpStr + unitLst[tmpUnitNum];
    }

    /// <summary>
    /// 获取金币单位
    /// </summary>
    /// <param name="bigNum"></param>
    /// <param name="unit"></param>
    /// <returns></returns>
    public int getIntByUnit(BigInteger bigNum, int unit)
    {
        // Integer division by 1000^unit truncates, so 2,999 with unit 1 gives 2.
        return (bigNum / new BigInteger(10).pow(unit * 3)).IntValue();
    }

    public bool hasRemoveAds()
    {
        if (subscriptionState || isRemoveAds)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// gold and needExp are written as base-10 strings for Awake to parse. lastOffLineTime is
    /// stamped now, so the next launch measures offline time from this save. maxLevel, curLevelInfo
    /// and maxExp are not stored; Awake rebuilds them from level.
    /// </summary>
    public void save(Archive archive)
    {
        archive.level = level;
        archive.gold = gold.ToString();
        archive.engineDic = engineDic;
        archive.loginNum = loginNum;
        archive.needExp = needExp.ToString();
        archive.buffLst = buffLst;

        lastOffLineTime = GameDataUtils.getCurTicks();
        archive.lastOffLineTime = lastOffLineTime;
        archive.guideIndex = guideIndex;
        archive.useBuffNum = useBuffNum;
        archive.secretAgree = secretAgree;
        archive.subscriptionState = subscriptionState;
        archive.vipAccelerateTime = vipAccelerateTime;
        archive.virusAccelerateNum = virusAccelerateNum;
        archive.productivityAccelerateNum = productivityAccelerateNum;
        archive.mysteriousGiftNum = mysteriousGiftNum;
        archive.superAccelerateNum = superAccelerateNum;
        archive.mysteriousStatueNum = mysteriousStatueNum;
        archive.isEvaluate = isEvaluate;
        archive.rejectEvaluateNum = rejectEvaluateNum;
        archive.isRemoveAds = isRemoveAds;
        archive.preAutoOpenEvaluateTime = preAutoOpenEvaluateTime;
        archive.lvOnlineTime = lvOnlineTime;
        Debug.Log(">>>>>>>>>>>>>save finish");
    }

    void OnApplicationFocus(bool isfocus)
    {
        Debug.Log(">>>>>>>>>>>>>>>gameMgr isfocus:" + isfocus);
    }

    void OnApplicationPause(bool isPause)
    {
        Debug.Log(">>>>>>>>>>>>>>>gameMgr Pause:" + isPause);
    }
    void OnApplicationQuit()
    {
        Debug.Log(">>>>>>>>>>>>>>>gameMgr quit");
    }
}
