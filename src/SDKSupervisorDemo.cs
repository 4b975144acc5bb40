/*
 * Ad coordinator built on the SDK base. Awake sets up the Android message handler, registers
 * receivedAdMsg for "receivedAdMsg" messages, and caches a Java object for pause and focus calls.
 * Availability flags for the banner, interstitial and two video places are set from incoming
 * messages and cleared when an ad is requested. ShowADS sends the request as JSON, and its
 * callback waits in _isfinish until a reward or close message arrives. Interstitials are also
 * gated by a countdown of 30 ticks, each scheduled 1f apart on GameController's scheduler.
 */
using System;
using UnityEngine;
using CommonWorkFlow.SDKManager;
using CommonWorkFlow;
using SimpleJson;




public class SDKSupervisorDemo : SDKSupervisor
{
    /// <summary>
    /// _ins is assigned at the end of init, after DeployPlatform has run.
    /// </summary>
    public static SDKSupervisorDemo _ins;

    /// <summary>
    /// True from a request for an interstitial or video until a play-finished status or a rewarded
    /// close arrives.
    /// </summary>
    private bool m_ADSPlaying;
    public bool ADSPlaying
    {
        get { return m_ADSPlaying; }
        set { m_ADSPlaying = value; }
    }

    private bool m_HasBanner;
    public bool HasBanner
    {
        get { return m_HasBanner; }
        set { m_HasBanner = value; }
    }
    private bool m_HasScreenADS;
    public bool HasScreenADS
    {
        get { return m_HasScreenADS; }
        set { m_HasScreenADS = value; }
    }
    private bool m_HasVideoADS;
    private bool m_HasVideoADS_2;
    /// <summary>
    /// Place 1000 reads the first video flag; any other place, not only 2000, reads the second.
    /// </summary>
    public bool HasVideoADS(int adPlace = 1000)
    {
        if (adPlace.Equals(1000))
        {
            return m_HasVideoADS;
        }
        return m_HasVideoADS_2;
    }
    private int m_AdPlace;
    public int AdPlace
    {
        get { return m_AdPlace; }
        set { m_AdPlace = value; }
    }

    /// <summary>
    /// Countdown for the interstitial cooldown, reset to 30 when it reaches zero.
    /// </summary>
    private int ScreenADSShowCD = 30;

    private bool CanScreenADSShow = true;

    /// <summary>
    /// Each run decrements the countdown. While it is above zero, the method reschedules itself 1f
    /// later under the name "loopAdsShowCD"; at zero it resets to 30 and reopens CanScreenADSShow.
    /// From 30 that makes 30 runs: 29 reschedules and one reset. It needs GameController._instance
    /// to be set.
    /// </summary>
    private void loopAdsShowCD()
    {
        ScreenADSShowCD--;
        if (ScreenADSShowCD <= 0)
        {
            ScreenADSShowCD = 30;
            CanScreenADSShow = true;
        }
        else
        {
            GameController._instance.mLogicScheduler.Schedule(() =>
            {
                loopAdsShowCD();
            }, 1f, "loopAdsShowCD");
        }
    }

    private int CaculateUnluck()
    {
        return 0;
    }

    void Awake()
    {
        init();
        sdkLogicInit();
    }

    /// <summary>
    /// Overrides the base init without calling it, so DontDestroyOnLoad is repeated here.
    /// DeployPlatform must run before anything uses _androidSDKMsgHandler.
    /// </summary>
    public override void init()
    {
        DontDestroyOnLoad( this.gameObject );
        DeployPlatform();
        _ins = this;
    }

    /// <summary>
    /// AddComponent runs the handler's Awake immediately, which creates its dictionary before
    /// DeployUsefulFunc registers into it.
    /// </summary>
    public override void DeployPlatform()
    {
        useFySDK = true;

        _androidSDKMsgHandler = this.gameObject.AddComponent<AndroidSDKMsgHandler>();

        DeployUsefulFunc();
        DeployStatistical();
    }




    public override void DeployStatistical()
    {
    }

    /// <summary>
    /// Static helpers that forward a design event string, optionally with a numeric value, to
    /// GameAnalytics; they need no instance.
    /// </summary>
    public static void GADesignEvent( string strArgs)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(strArgs);
    }

    public static void GADesignEvent(string strArgs, float eventValue)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(strArgs, eventValue);
    }

    public override void DeployUsefulFunc()
    {
        _androidSDKMsgHandler.DeployReceiveFunc( "receivedAdMsg", receivedAdMsg);
    }


    /// <summary>
    /// Sends "dd" with a JSON object holding adType 0. The handler forwards its text as a single
    /// string argument.
    /// </summary>
    public void RemoveADS()
    {
      
        JsonObject adDic = new JsonObject();
        adDic.Add("adType", 0);

        _androidSDKMsgHandler.DeployFunc("dd", adDic.ToString());

    }

    /// <summary>
    /// 请求广告
    /// </summary>
    /// <param name="adType">1:插屏2:视频</param>
    public void ShowADS(int adType , int adPlace)
    {
        // An interstitial request (adType 1) returns early unless an interstitial is reported
        // available, the cooldown is open and CaculateUnluck returns more than 3. Passing all
        // three starts the cooldown. Other ad types go straight to the three-argument overload
        // with no callback.
        if (adType.Equals(1))
        {
            
            if (!m_HasScreenADS)
            {
                return;
            }
            else
            {
                if (!CanScreenADSShow)
                {
                    return;
                }
                else
                {
                    if ( CaculateUnluck() <= 3)
                    {
                        return;
                    }
                    // The cooldown closes before the request is sent, so another call before it
                    // reopens is rejected.
                    CanScreenADSShow = false;
                    loopAdsShowCD();
                }
            }
        }
        
        ShowADS(adType, adPlace, null);
    }

    /// <summary>
    /// 请求广告
    /// </summary>
    /// <param name="adType">1:插屏2:视频</param>
    public void ShowADS(int adType, int adPlace, Callback isfinish)
    {
        // Stores the place and callback, replacing any pending callback from an earlier request.
        // The requested ad is then marked unavailable until a new availability message arrives.
        m_AdPlace = adPlace;
        _isfinish = isfinish;

        if (adType == 0)
        {
            m_HasBanner = false;
        }
        else if (adType == 1)
        {
            m_HasScreenADS = false;
            m_ADSPlaying = true;
        }
        else if (adType == 2)
        {
            // Video place 1000 clears the first flag and 2000 clears the second; other places
            // clear neither.
            if (adPlace.Equals(1000))
            {
                m_HasVideoADS = false;
            }
            else if (adPlace.Equals(2000))
            {
                m_HasVideoADS_2 = false;
            }
            m_ADSPlaying = true;
        }

        // The body is built by string concatenation and sent as one string to "cc". For example,
        // adType 2 and adPlace 1000 give {"adType":2,"adPlace":1000}.
        _androidSDKMsgHandler.DeployFunc( "cc" , "{\"adType\":" + adType + ",\"adPlace\":" + adPlace + "}" );
    }






    /// <summary>
    /// Reads msgType and adType from every message and dispatches on msgType. 0 reports
    /// availability for adType, and for adPlace with videos; 1 is a video close with a reward flag;
    /// 2 is a change in play status.
    /// </summary>
    public void receivedAdMsg( JsonObject jobj )
    {
        int msgType = jobj.GetInt("msgType");
        int adType = jobj.GetInt("adType");

        switch (msgType)
        {
            #region 请求广告
            case 0:
                //请求广告
                int adplace = jobj.GetInt( "adPlace" );
                int hasAd = jobj.GetInt("hasAd");
                // Any nonzero hasAd counts as available.
                if (hasAd.Equals(0))
                {
                    SetADSState(adType, false, adplace);
                }
                else
                {
                    SetADSState(adType, true, adplace);
                }
                break;
            #endregion
            #region 视频 --> 关闭视频时回调
            case 1:
                int reward = jobj.GetInt("reward");
                // With reward 0, the callback does not run and ADSPlaying stays set; only a
                // rewarded close does both.
                if (reward.Equals(0))
                {
                    //not  reward
                }
                else
                {
                    if (_isfinish != null)
                    {
                        _isfinish();
                    }
                    m_ADSPlaying = false;
                    
                }
                break;
            #endregion
            #region 广告播放状态
            case 2:
                int adPlayStatus = jobj.GetInt("adPlayStatus");
                if (adPlayStatus.Equals(0))
                {
                    m_ADSPlaying = false;
                    // When play finishes, the callback runs here only for interstitials. Video
                    // callbacks wait for the rewarded close in case 1.
                    if (adType == 1 && _isfinish != null)
                    {
                        _isfinish();
                    }
                }
                else
                {
                    //广告开始播放
                }
                break;
            #endregion
            default: break;
        }
    }

    #region Func-SDKUtil
    /// <summary>
    /// 设置状态
    /// </summary>
    private void SetADSState(int adType, bool state , int adplace)
    {
        switch (adType)
        {
            case 0:
                m_HasBanner = state;
                break;
            case 1:
                m_HasScreenADS = state;
                break;
            case 2:
                //视频
                if (adplace.Equals(1000))
                {
                    m_HasVideoADS = state;
                }
                else if (adplace.Equals(2000))
                {
                    m_HasVideoADS_2 = state;
                }
                else
                {
                    // A video place other than 1000 or 2000, for example 0, sets both video flags
                    // to state.
                    m_HasVideoADS = state;
                    m_HasVideoADS_2 = state;
                }
                break;
            default: break;

        }
    }
    #endregion

    AndroidJavaClass player;

    AndroidJavaObject currentActivity;
    AndroidJavaObject sdkLogic;

    Callback _isfinish;
    private bool useFySDK;

    /// <summary>
    /// Obtains the Java object by the same steps as AndroidSDKMsgHandler.InvokeSDKFunc, but only
    /// once, and keeps it for the lifecycle calls below.
    /// </summary>
    AndroidJavaObject sdkLogicInit()
    {
        player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");   
        currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass jcla = new AndroidJavaClass("com.f.a.b.c.abc");
        sdkLogic = jcla.CallStatic<AndroidJavaObject>("aa", currentActivity);
        return sdkLogic;
    }

    /// <summary>
    /// Gaining focus calls "jj" and pausing calls "ii" on the cached object; losing focus and
    /// resuming send nothing. The null checks cover the case where sdkLogicInit has not set
    /// sdkLogic.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (sdkLogic != null)
                sdkLogic.Call( "jj" );
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if ( sdkLogic != null )
                sdkLogic.Call("ii");
        }
    }


}
