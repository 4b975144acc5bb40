/*
 * Drives the game's timed events through the Game harness from an edited saved archive. Events are
 * queued by reflection on EventUI, then the event button and the tip's sure button are clicked.
 * The tests read back belt velocity, machine output, sell scale, camera effects and the remaining
 * times that Game.Buffs shows as mm:ss.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Events and boosts, started from a saved archive: level 2, lines 1 (belt level 2) and 2 running.</summary>
public class EventTests
{
    const string Btn = "Canvas/eventUI/eventBtn", Sure = "Canvas/commonTip/tip/sureButton", Ads = "Canvas/eventUI/eventBtnAds";
    /// <summary>Launches the saved game at the guide step: level 2, lines 1 (belt level 2) and 2 running.</summary>
    static Host.Options Launch(int guide, Action<Archive> edit = null)
    {
        // The edit runs after the guide step and belt level are set, so a test's edit can override
        // them. The returned options let a test relaunch the same save.
        return Game.Launch(Game.Saved(2, 2, a => { a.guideIndex = guide; a.engineDic[1].beltLv = 2; edit?.Invoke(a); }));
    }

    static string Icon() { return Game.Find(Btn + "/buffIcon").GetComponent<Image>().sprite.name; }
    static string Lang(int id) { return GameDataMgr.getInst().getLanguageTxt(id); }
    static string Msg() { return Game.Text("Canvas/commonTip/tip/msgTxt"); }
    static void TipSays(int id) { Assert.Equal(Lang(id), Msg()); }
    /// <summary>
    /// Both effects on mark super acceleration, as the guide test shows.
    /// </summary>
    static (bool, bool) Effects() { return (Camera.main.GetComponent<BloomEffect>().enabled, Camera.main.GetComponent<RadialBlurEffect2>().enabled); }

    /// <summary>Queues an event as the event timer does (its random pick never gives virus acceleration).</summary>
    static void Queue(gameEventType t) { typeof(EventUI).GetMethod("createEvent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GameUIMgr.getInst().eventUI, new object[] { t }); }

    [Fact]
    public void GuideStep4TimerGivesSuperAccelerationForTwentySecondsThenNextOfferTimesOut()
    {
        // Two super accelerations are already used, so this one is the third, after which the
        // evaluate panel opens.
        Launch(4, a => a.superAccelerateNum = 2);
        Game.WaitFor("BeltScroll/line(Clone)/buff4(Clone)", 150);
        Game.WaitFor(Btn, 150);
        Assert.Equal("bouns_04", Icon());
        Assert.Equal((true, false), (Game.Active(Btn + "/guidePointer(Clone)"), Game.Active(Btn + "/Image")));
        Game.Do("click " + Btn);
        // The guide pointer shows instead of the ad marker. The click opens tip 24 and moves the
        // guide to step 5.
        Assert.Equal((Lang(24), "Sure", 5), (Msg(), Game.Text(Sure + "/Text"), GameMgr.getInst().guideIndex));
        Game.Do("click " + Sure);
        Game.Do("wait 1");
        Assert.Equal((true, true), Effects());
        Assert.Equal((-7f, 800, 4), (Game.Line(1).beltIn.velocity, Game.Line(1).beltIn.materialMachine.createCountMinute, Game.Line(2).sellScale));
        // At 1 + 19.5 = 20.5 s after the click, past the 20 s boost, every value is back to its
        // base: the line's speed, 20 a minute and x1.
        Game.Do("wait 19.5");
        Assert.Equal((false, false), Effects());
        Assert.Equal((Game.Line(1).speed, 20, 1), (Game.Line(1).beltIn.velocity, Game.Line(1).beltIn.materialMachine.createCountMinute, Game.Line(2).sellScale));
        Assert.True(Game.Active("Canvas/evaluatePanel(Clone)"));   // the third super acceleration
        Assert.False(Game.Active(Btn));
        Game.WaitFor(Btn, 150);   // the next wait of 90 s
        // An offer left unclicked for 10.1 s is gone.
        Game.Do("wait 10.1");
        Assert.False(Game.Active(Btn));
        Game.NoExceptions();
    }

    [Fact]
    public void TimedBoostsOpenTheirTipsAndCountDownInBuffItemsThatRevertThemAtZero()
    {
        Launch(5);
        Queue(gameEventType.virusAccelerate);
        Game.WaitFor(Btn, 150);
        Assert.Equal("bouns_01", Icon());
        Game.Do("click " + Btn);
        TipSays(23);
        Game.Do("click " + Sure);
        // Virus acceleration sets both lines' belts to -5.
        Assert.Equal((-5f, -5f), (Game.Line(1).beltIn.velocity, Game.Line(2).beltIn.velocity));
        Queue(gameEventType.productivityAccelerate);
        Game.WaitFor(Btn, 150);
        Game.Do("click " + Btn);
        TipSays(25);
        Game.Do("click " + Sure);
        Assert.Equal((620, 3), (Game.Line(2).beltIn.materialMachine.createCountMinute, Game.Line(2).sellScale));
        // The third use wants a video (the ad marker shows) and gives the boost when it ends.
        Queue(gameEventType.mysteriousGift);
        Game.WaitFor(Btn, 150);
        // The ad marker shows, so the click asks for a video at place 2000, and no tip opens until
        // the reward.
        Assert.True(Game.Active(Btn + "/Image"));
        Game.Do(Game.Ready(2000));
        Game.Do("click " + Btn);
        Assert.Contains("cc({\"adType\":2,\"adPlace\":2000})", Player.SdkCalls);
        Assert.False(Game.Active("Canvas/commonTip"));
        Game.Do(Game.Reward);
        TipSays(22);
        Game.Do("click " + Sure);
        Assert.Equal("01:00", Game.Buffs()[2]);
        Game.Do("wait 6");
        Assert.Contains("\"+$1.8K\"", Game.Do("screen"));   // a gift sells as 6 items, x3 with productivity
        // At 6 + 55 = 61 s after the gift began, all three boosts have run out and the checked
        // values are back to base.
        Game.Do("wait 55");
        Assert.Empty(Game.Buffs());
        Assert.Equal((Game.Line(1).speed, 20, 1, false), (Game.Line(1).beltIn.velocity, Game.Line(2).beltIn.materialMachine.createCountMinute, Game.Line(2).sellScale, BeltScroll.getInst().havaGiffBuff));
        Game.NoExceptions();
    }

    [Fact]
    public void StatuePaysItsAwardAndTheAdsBoostDoublesThePriceWithExtensionsKeptAcrossSaves()
    {
        Host.Options o = Launch(5);
        Queue(gameEventType.mysteriousStatue);
        Game.WaitFor(Btn, 150);
        Game.Do("click " + Btn);
        TipSays(28);
        // The statue's award shows as 91.6K. The gold check is a lower bound, so other gold earned
        // in the same step does not fail it.
        Assert.Equal("91.6K", Game.Text(Sure + "/earnbg/earnTxt"));
        BigInteger before = GameMgr.getInst().gold;
        Game.Do("click " + Sure);
        Assert.True(GameMgr.getInst().gold - before >= 91666);

        Game.Do(Game.Ready(1000));
        Game.Do("wait 1");
        Assert.Equal("+5", Game.Text(Ads + "/timeText"));
        Game.Do("click " + Ads);
        Game.Do(Game.Reward);
        Assert.Equal(("05:00", 2, false), (Game.Buffs()[0], Game.Line(1).sellScale, Game.Active(Ads)));
        Game.Do(Game.Ready(1000));
        Game.Do("wait 12");
        Assert.Equal("+30", Game.Text(Ads + "/timeText"));
        Game.Click(Ads);
        Game.Do(Game.Reward);
        Game.Do("wait 11.1");
        Assert.Equal("+60", Game.Text(Ads + "/timeText"));
        Game.Do(Game.Ready(1000));
        Game.Do("wait 1");
        Game.Click(Ads);
        Game.Do(Game.Reward);
        Game.Do("wait 1");
        // 5 + 30 + 60 = 95 minutes, less the 12 + 11.1 + 1 + 1 = 25.1 s waited since the first
        // reward, leaves 94:35.
        Assert.Equal("94:35", Game.Buffs()[0]);
        Game.Do("quit");
        Game.Launch(o);
        Assert.Equal(("94:35", 2), (Game.Buffs()[0], Game.Line(2).sellScale));
        Game.NoExceptions();
    }

    [Fact]
    public void SavedBoostsComeBackAndTwoMinutesAwayKeepOnlyTheAdsBoostLessTheTimeAway()
    {
        // Builds an archive edit that left the game a given number of seconds ago, with a full 600
        // s ads boost and a virus boost at 50 of 60 s.
        Func<long, Action<Archive>> saved = away => a =>
        {
            a.lastOffLineTime = DateTime.Now.Ticks - away * TimeSpan.TicksPerSecond;
            a.buffLst = new List<EventBuffInfo> { new EventBuffInfo { type = gameEventType.ads, times = 600, totalTime = 600 }, new EventBuffInfo { type = gameEventType.virusAccelerate, times = 50, totalTime = 60 } };
        };
        // Being 10 s away takes nothing off either boost, and both still act: a x2 sale and a -5
        // belt.
        Launch(5, saved(10));
        Assert.Equal(new[] { "10:00", "00:50" }, Game.Buffs());
        Assert.Equal((2, -5f), (Game.Line(1).sellScale, Game.Line(1).beltIn.velocity));
        // Being 300 s away drops the virus boost and takes the time away off the ads boost: 600 -
        // 300 = 05:00.
        Launch(5, saved(300));
        Assert.Equal(new[] { "05:00" }, Game.Buffs());
        Assert.Equal((2, Game.Line(1).speed), (Game.Line(1).sellScale, Game.Line(1).beltIn.velocity));
        // Ads x2 and a productivity boost with 3 s left combine to x6.
        Launch(5, a => a.buffLst = new List<EventBuffInfo> { new EventBuffInfo { type = gameEventType.ads, times = 600, totalTime = 600 }, new EventBuffInfo { type = gameEventType.productivityAccelerate, times = 3, totalTime = 60 } });
        Assert.Equal(6, Game.Line(1).sellScale);   // a restored productivity boost sells at x3 too
        Game.Do("wait 4");
        Assert.Equal(2, Game.Line(1).sellScale);   // the ads x2 holds after productivity ends
        Game.NoExceptions();

        // Super acceleration over restored boosts: a boost that ends during it leaves its scale,
        // and the one still listed at its end keeps its own.
        Launch(5, a => a.buffLst = new List<EventBuffInfo> { new EventBuffInfo { type = gameEventType.productivityAccelerate, times = 600, totalTime = 600 }, new EventBuffInfo { type = gameEventType.virusAccelerate, times = 600, totalTime = 600 } });
        Queue(gameEventType.superAccelerate);
        Game.WaitFor(Btn, 150);
        Game.Do("click " + Btn);
        Game.Do("click " + Sure);
        // The virus boost is set to end after 1 s, inside the super acceleration, and the belt
        // still holds -7 after that.
        GameMgr.getInst().buffLst.Find(b => b.type == gameEventType.virusAccelerate).times = 1;
        Game.Do("wait 2");
        Assert.Equal(-7f, Game.Line(1).beltIn.velocity);
        // Once super acceleration ends, the belt returns to the line's speed because the virus
        // boost is gone. Productivity is still listed, so it keeps 620.
        Game.Do("wait 19");
        Assert.Equal((Game.Line(1).speed, 620), (Game.Line(1).beltIn.velocity, Game.Line(1).beltIn.materialMachine.createCountMinute));
        Game.NoExceptions();
    }

    [Fact]
    public void OnceFreeUsesAreSpentAnOfferWaitsForAVideoAndIsGivenWhenNoneIsReadyAtClick()
    {
        // Free uses and the productivity count are spent, so the offer needs a video before its
        // button shows.
        Launch(5, a => { a.useBuffNum = 3; a.productivityAccelerateNum = 1; });
        Queue(gameEventType.productivityAccelerate);
        Game.Do("wait 12");
        Assert.False(Game.Active(Btn));
        // Readying place 1000 shows the button with its ad marker, though the click then finds no
        // video at the offer's own place.
        Game.Do(Game.Ready(1000));
        Game.Do("wait 1");
        Assert.True(Game.Active(Btn + "/Image"));
        Game.Do("click " + Btn);   // no video at its place: given at once
        Game.Do("click " + Sure);
        Assert.Equal(620, Game.Line(1).beltIn.materialMachine.createCountMinute);
        Game.NoExceptions();

        Launch(5, a => { a.useBuffNum = 3; a.productivityAccelerateNum = 1; a.isRemoveAds = true; });
        Queue(gameEventType.productivityAccelerate);
        Game.WaitFor(Btn, 150);   // no video is needed once ads are removed
        Game.NoExceptions();
    }
}
