/*
 * Holds the saved game state. Archive carries the player's level, gold and experience (gold and
 * experience as strings), login and offline counters, unlocked engines keyed by id, active buffs
 * and various flags. EngineInfo stores per-engine levels and EventBuffInfo stores per-buff timing.
 * BinarySaver writes the whole object graph with BinaryFormatter. Its binder admits only these
 * three classes, primitives, enums, strings, arrays, and System.Collections.Generic types built
 * from them, so any new field must use such types or the file will be refused on load.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class Archive
{
    /// <summary>
    /// These initial values apply only to a new Archive. When BinaryFormatter loads a file it does
    /// not run field initializers, so a field missing from an older file stays 0 or null.
    /// </summary>
    public int level = 1;
    public string gold = "0";
    public string needExp = "0";

	//登录天数
	public int loginNum;

	//上次离线时间
	public long lastOffLineTime;

	//升级时间，用于修理统计
	public float lvOnlineTime;

	//使用buff的次数
	public int useBuffNum;

	//已解锁流水线
	public Dictionary<int,EngineInfo> engineDic;

    //任务
    public List<EventBuffInfo> buffLst;

    //引导索引
    public int guideIndex;

    //保留时效内，是否属于订阅vip。月订阅月底更新
    public bool subscriptionState;
    //保留时效，到期失效，day
    public string vipAccelerateTime = String.Empty;

    //保留。。。是否同意隐私条款
    public bool secretAgree;

    //病毒加速次数
    public int virusAccelerateNum;

    //生产力加速次数
    public int productivityAccelerateNum;

    //神秘礼盒次数
    public int mysteriousGiftNum;

    //超级加速次数
    public int superAccelerateNum;

    //神秘雕像
    public int mysteriousStatueNum;

    public bool isEvaluate;
    public int rejectEvaluateNum;
    public string birthDay;

    public bool isRemoveAds;

    public string preLoginDay;
    public int loginDay;

	public string preAutoOpenEvaluateTime;

}

[Serializable]
public class EngineInfo
{
    public int id;
    public int earnLv;
    public int productivityLv;
    public int beltLv;

	//0不显示 1广告解锁 2累充解锁
	public int state;
    public int unlockAdsNum;
}

[Serializable]
public class EventBuffInfo
{
    public gameEventType type;
    public int times;
    //单位s
    public int totalTime;
    public bool isVip;
}

[Serializable]
public class DataInterface
{
}
