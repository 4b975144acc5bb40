/*
 * Checks in-app purchases against FakeStore and checks what is sent to the analytics and SDK
 * bridges. Player.SdkCalls, Player.Log and Player.OpenedUrls record what the game sent out, and
 * the tests read the last or all of these entries. FakeStore.MarkPaid makes a product's next
 * purchase succeed; without it, a purchase fails. LevelEight builds the level-8 save that the
 * subscription tests start from.
 */
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests
{
    const string Panel = "Canvas/subscriptionUI/subscriptionPanel(Clone)";

    /// <summary>A saved game at level 8 with lines 1 to 4, the first `unlocked` of them working.</summary>
    static Host.Options LevelEight(int unlocked, bool subscribed = false)
    {
        return Game.Saved(8, unlocked, a =>
        {
            a.subscriptionState = subscribed;
            // Lines from unlocked + 1 up to 4 are set to BeltState.normal, so they still have to
            // be unlocked.
            for (int id = unlocked + 1; id <= 4; id++) a.engineDic[id] = Game.LineInfo(id, BeltState.normal);
        });
    }

    [Fact]
    public void SavedSubscriptionIsRevokedWithoutReceiptAndTheEntryComesWithLineFourAndAnswersUnpaid()
    {
        // Scenes.Start is used in place of Launch, and frames are stepped by hand until the "game"
        // scene is active plus one more. This lets the VIP button be checked before the store has
        // answered.
        Host.Scenes.Start(LevelEight(3, subscribed: true));
        while (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "game") Player.Frame();
        Player.Frame();
        Assert.True(Game.Active("Canvas/subscriptionUI/vipBtn"));
        Game.Do("wait 1"); // the store answers, with no receipt
        // With no receipt the saved subscription is turned off and its VIP button goes away.
        Assert.False(GameMgr.getInst().subscriptionState);
        Assert.False(Game.Active("Canvas/subscriptionUI/vipBtn"));
        Assert.Equal("cc({\"adType\":0,\"adPlace\":0})", Player.SdkCalls.Last());
        Assert.False(Game.Active("Canvas/subscriptionUI/openBtn"));
        Game.Do("click BeltScroll/line(Clone)#4/engineUI/canLock(Clone)/moneyBtn");
        Assert.True(Game.Active("Canvas/subscriptionUI/openBtn"));

        Game.Do("click Canvas/subscriptionUI/openBtn");
        Assert.Equal("dd({\"adType\":0})", Player.SdkCalls.Last());
        Game.Do("click " + Panel + "/buyBtn");
        // The buy fails because vip_monthly was not marked paid, and the panel stays open.
        Assert.Contains("IAP purchase failed: vip_monthly", Player.Log);
        Game.Do("wait 0.5");
        Assert.True(Game.Active(Panel));
        Game.Do("click " + Panel + "/privacyPolicyBtn");
        Game.Do("click " + Panel + "/termsofuseBtn");
        // The two policy buttons each open one page, in the order they were clicked.
        Assert.Equal(new[] { "https://docs.example/privacy-policy", "https://docs.example/terms-of-use" }, Player.OpenedUrls);
        Game.Do("click " + Panel + "/closeBtn");
        Assert.False(Game.Active(Panel));
        // Closing the panel sends the same SDK call again that was sent after the store answered.
        Assert.Equal("cc({\"adType\":0,\"adPlace\":0})", Player.SdkCalls.Last());

        Game.Do("click Canvas/topPanel/setBtn");
        Game.Do("click Canvas/setPanel(Clone)/removeAdsBtn");
        Assert.Contains("IAP purchase failed: remove_ads", Player.Log);
        Assert.False(GameMgr.getInst().isRemoveAds);
        // A failed purchase leaves the remove-ads button clickable.
        Game.Click("Canvas/setPanel(Clone)/removeAdsBtn");
        Game.NoExceptions();
    }

    [Fact]
    public void PaidPurchasesRemoveAdsAndGiveVipPerks()
    {
        Game.Launch(LevelEight(4));
        Game.Do("wait 1");
        FakeStore.MarkPaid("remove_ads");
        Game.Do("click Canvas/topPanel/setBtn");
        Game.Do("click Canvas/setPanel(Clone)/removeAdsBtn");
        Assert.True(GameMgr.getInst().isRemoveAds);
        Game.Do("click Canvas/subscriptionUI/openBtn");
        Game.Do("click " + Panel + "/closeBtn");
        // With ads removed, closing the panel sends nothing more, so the last call is still the
        // one from opening it.
        Assert.Equal("dd({\"adType\":0})", Player.SdkCalls.Last());

        FakeStore.MarkPaid("vip_monthly");
        Game.Do("click Canvas/subscriptionUI/openBtn");
        Game.Do("click " + Panel + "/buyBtn");
        // A paid subscription closes the panel and hides its entry button.
        Assert.False(Game.Active(Panel));
        Assert.False(Game.Active("Canvas/subscriptionUI/openBtn"));
        EventBuffInfo vipBuff = GameMgr.getInst().getEventBuffByType(gameEventType.ads);
        // The VIP ads buff is marked isVip and given 999999 times.
        Assert.True(vipBuff.isVip && vipBuff.times == 999999);
        Game.Do("click Canvas/subscriptionUI/vipBtn");
        Assert.False(Game.Active("Canvas/subscriptionUI/vipBtn"));
        // Clicking the VIP button grants one super-accelerate and then hides the button.
        Assert.Equal(1, GameMgr.getInst().getBuffNum(gameEventType.superAccelerate));
        GameUIMgr.getInst().openTip(TipType.offLineTip, state => { }, 240);
        Assert.Equal("VIP 3x", Game.Text("Canvas/commonTip/tip/sureButtonVIP/Text"));
        // The expected gold is worked out before the click: current gold plus three times the
        // offline gold for 240 seconds.
        BigInteger expected = GameMgr.getInst().gold + GameMgr.getInst().getOffLineGold(240) * 3;
        Game.Do("click Canvas/commonTip/tip/sureButtonVIP");
        Assert.Equal(expected.ToString(), GameMgr.getInst().gold.ToString());
        Game.NoExceptions();
    }

    [Fact]
    public void AnalyticsEventsReachTheServiceOrTheSdkWithTheirValues()
    {
        Game.Launch();
        Game.Agree();
        Game.Do("drag 300 580 800 580 10");
        Game.Do("pause");
        // The drag count is sent as a design event when the game pauses.
        Assert.Contains("GameAnalytics design event: Session_DragNum value 1", Player.Log);
        PlatformHelper.getInst().GABuffEvent(gameEventType.mysteriousGift, 3);
        PlatformHelper.getInst().umengEventByName("buffClick");
        GA_Progression.NewEvent(GAProgressionStatus.Complete, "world1", "level3", 120, new Dictionary<string, object> { { "time", 30 } });
        // The "jj()" calls are filtered out. The rest must come in this exact order: the level and
        // session calls from launch, then the buff event and the named event.
        Assert.Equal(new[] { "umengLevel({\"type\":2,\"level\":1})", "ii()", "GABuffEvent({\"type\":3,\"state\":3})", "umengEventByName(buffClick)" }, Player.SdkCalls.Where(c => c != "jj()"));
        Assert.Contains("GameAnalytics progression event: Complete world1:level3 score 120 {time=30}", Player.Log);
        Game.NoExceptions();
    }
}
