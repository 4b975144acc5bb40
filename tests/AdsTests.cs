/*
 * Checks the ad flow through the Game harness. SDK messages built by Game.AdMessage set and clear
 * the flags of SDKSupervisorDemo._ins by ad type and place. Clicking a tip button issues an SDK
 * call, which is recorded in Player.Log and Player.SdkCalls. Gold from the offline tip is paid
 * only when the reward or play-end message arrives.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AdsTests
{
    [Fact]
    public void SdkMessagesSetAndClearAdAvailabilityPerPlace()
    {
        Game.Launch();
        Game.Do(Game.Ready(1000));
        // Readiness is kept per place: readying place 1000 leaves place 2000 without a video.
        Assert.True(SDKSupervisorDemo._ins.HasVideoADS(1000));
        Assert.False(SDKSupervisorDemo._ins.HasVideoADS(2000));
        // As the asserts show, adType 1 drives HasScreenADS, 2 the video flag of its adPlace and 0
        // HasBanner, while hasAd 0 clears a flag.
        Sdk("\"msgType\":0,\"adType\":1,\"adPlace\":1,\"hasAd\":1");
        Assert.True(SDKSupervisorDemo._ins.HasScreenADS);
        Sdk("\"msgType\":0,\"adType\":2,\"adPlace\":1000,\"hasAd\":0");
        Assert.False(SDKSupervisorDemo._ins.HasVideoADS(1000));
        Sdk("\"msgType\":0,\"adType\":0,\"adPlace\":0,\"hasAd\":1");
        Assert.True(SDKSupervisorDemo._ins.HasBanner);
        Game.Do("sdk {\"function\":\"noSuchFunction\",\"msgType\":0}");
        Assert.Contains(Player.Log, l => l.StartsWith("Error:") && l.Contains("noSuchFunction"));
        // An unknown function is logged as an error and leaves the flags as they were.
        Assert.True(SDKSupervisorDemo._ins.HasBanner);
        Game.NoExceptions();
    }

    static void Sdk(string fields) { Game.Do(Game.AdMessage(fields)); }

    /// <summary>A launched game with the tip that pays four minutes of line 1 open.</summary>
    static GameMgr OfflineTip()
    {
        Game.Launch();
        Game.Agree();
        GameUIMgr.getInst().openTip(TipType.offLineTip, state => { }, 240);
        return GameMgr.getInst();
    }

    [Fact]
    public void VideoRequestIsLoggedClearsItsPlaceAndItsRewardPays()
    {
        GameMgr mgr = OfflineTip();
        // Taken before any reward, because the video doubles the offline gold of the 240 s tip.
        string twice = (mgr.getOffLineGold(240) * 2).ToString();
        Game.Do(Game.Ready(1000));
        Game.Do("wait 1");
        Game.Click("Canvas/commonTip/tip/sureButton2");
        Assert.Contains("SDK call cc({\"adType\":2,\"adPlace\":1000})", Player.Log);
        Assert.False(SDKSupervisorDemo._ins.HasVideoADS(1000));
        // A message with reward 0 pays nothing; only Game.Reward pays.
        Sdk("\"msgType\":1,\"adType\":2,\"reward\":0");
        Assert.Equal("0", mgr.gold.ToString());
        Game.Do(Game.Reward);
        Assert.Equal(twice, mgr.gold.ToString());
        Game.NoExceptions();
    }

    [Fact]
    public void InterstitialEndPaysTheTip()
    {
        GameMgr mgr = OfflineTip();
        string earned = mgr.getOffLineGold(240).ToString();
        SDKSupervisorDemo sdk = SDKSupervisorDemo._ins;
        // The last interstitial lies 180 s back, whatever the time of day.
        mgr.preInterstitialAdsTimes = GameDataUtils.getCurDayTotalSeconds() - 180;
        Sdk("\"msgType\":0,\"adType\":1,\"adPlace\":1,\"hasAd\":1");
        Game.Do("click Canvas/commonTip/tip/sureButton");
        Assert.Equal("cc({\"adType\":1,\"adPlace\":1})", Player.SdkCalls.Last());
        Assert.False(sdk.HasScreenADS);
        Assert.Equal("0", mgr.gold.ToString());
        // Gold arrives only with this play-end message, and it is not doubled.
        Sdk("\"msgType\":2,\"adType\":1,\"adPlayStatus\":0");
        Assert.Equal(earned, mgr.gold.ToString());
        Game.NoExceptions();
    }
}
