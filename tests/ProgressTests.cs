/*
 * Checks player progress through the real UI. It covers per-line upgrades (single and bulk),
 * video-boosted upgrades, the level bar and its award tip, unlocking lines by coin or by videos,
 * and number formatting. Each test either launches fresh and plays through the guide's first
 * swipe, or starts from a save built by the Saved helper. It then clicks buttons by scene path and
 * compares shown text with GameMgr and Engine state. Buttons are found under fixed paths that
 * Line, Up and Unlock put together from a line id.
 */
using System;
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class ProgressTests
{
    const string Top = "Canvas/topPanel/";
    const string Tip = "Canvas/commonTip/tip/";

    /// <summary>
    /// The "#" + id suffix picks the id-th line clone, so Line(3) points at the third line's
    /// engineUI.
    /// </summary>
    static string Line(int id) { return "BeltScroll/line(Clone)#" + id + "/engineUI/"; }
    static string Up(int id, string stat) { return Line(id) + "upBtns/" + stat + "/"; }
    static string Unlock(int id) { return Line(id) + "canLock(Clone)/"; }
    /// <summary>
    /// A button counts as on only when it is both active and interactable. A hidden button and a
    /// greyed-out one both give false.
    /// </summary>
    static bool On(string path) { return Game.Active(path) && Game.Find(path).GetComponent<Button>().interactable; }
    static BigInteger Gold { get { return GameMgr.getInst().gold; } }

    /// <summary>Launches a returning player's save (Game.Saved) with this gold and exp to go, the day's rating offer already made.</summary>
    static void Saved(int level, string gold, string needExp, int lines, Action<Archive> edit = null)
    {
        // Gold and needExp are strings in the Archive, which lets big values go in as written. The
        // edit callback runs last, so a test can override these fields and change engineDic.
        Game.Launch(Game.Saved(level, lines, a =>
        {
            a.gold = gold;
            a.needExp = needExp;
            a.preAutoOpenEvaluateTime = GameDataUtils.getCurDayString();
            edit?.Invoke(a);
        }));
    }

    [Fact]
    public void NewPlayerBuysUpgradesThatChangeTheLine()
    {
        Game.Launch();
        Game.Agree();
        Game.SwipeUntilSold();
        Game.Do("wait 0.3");
        // After the first sale only the belt upgrade can be afforded. The earn and productivity
        // upgrades stay greyed out.
        Assert.True(On(Up(1, "beltUI") + "upBtn"));
        Assert.False(On(Up(1, "earnUI") + "upBtn"));
        Assert.False(On(Up(1, "productivityUI") + "upBtn"));
        Assert.Equal("$68", Game.Text(Up(1, "beltUI") + "upBtn/priceTxt"));
        Engine line = Game.Line(1);

        BigInteger before = Gold;
        Game.Click(Up(1, "beltUI") + "upBtn");
        // The $68 shown on the button is exactly what is taken from gold.
        Assert.Equal((before - 68).ToString(), Gold.ToString());
        Assert.Equal("2", Game.Text(Up(1, "beltUI") + "outTxt"));
        Assert.Equal("$102", Game.Text(Up(1, "beltUI") + "upBtn/priceTxt"));
        // The level-2 belt speed from getBeltSpeed goes both to the outgoing belt and to its first
        // Gear.
        Assert.Equal(GameMgr.getInst().getBeltSpeed(2), line.beltOut.velocity);
        Assert.Equal(GameMgr.getInst().getBeltSpeed(2), line.beltOut.mechanisms.OfType<Gear>().First().getVelocity());

        // Waits until gold covers both the earn upgrade ($310) and the productivity upgrade, so
        // the two clicks that follow both go through.
        Game.WaitFor(() => Gold >= 310 + 228, 90);
        Game.Do("wait 0.3");
        Game.Click(Up(1, "earnUI") + "upBtn");
        Game.Click(Up(1, "productivityUI") + "upBtn");
        // One earn level takes the line's sell price to 200, and the next earn price shows as
        // $390.
        Assert.Equal("200", line.sellPrice.ToString());
        Assert.Equal("$390", Game.Text(Up(1, "earnUI") + "upBtn/priceTxt"));
        Game.Do("wait 0.3");
        // The shown rate and the material machine's createCountMinute stay the same after the
        // productivity upgrade.
        Assert.Equal("26/Min", Game.Text(Up(1, "productivityUI") + "outTxt"));
        Assert.Equal(26, line.beltIn.materialMachine.createCountMinute);
        Game.NoExceptions();
    }

    [Fact]
    public void BulkButtonBuysEveryAffordableLevelAndAnotherStatsUpgradeHidesIt()
    {
        // Level 3 with 2000 gold and one line, with needExp high enough that no level-up gets in
        // the way.
        Saved(3, "2000", "2000", 1);
        Game.Click(Up(1, "beltUI") + "upBtn");
        Assert.True(Game.Active(Up(1, "beltUI") + "upBtnMore"));
        // The bulk button gives the number of levels that can be afforded (6) and their total
        // cost, shortened with a unit suffix ($1.6K).
        Assert.Equal("6", Game.Text(Up(1, "beltUI") + "upBtnMore/priceMoreNumTxt"));
        Assert.Equal("$1.6K", Game.Text(Up(1, "beltUI") + "upBtnMore/priceMoreTxt"));

        Game.Click(Up(1, "earnUI") + "upBtn");
        // Buying a level of another stat hides the belt's bulk button, and the earn stat gets its
        // own bulk offer of 3 levels.
        Assert.False(Game.Active(Up(1, "beltUI") + "upBtnMore"));
        Assert.Equal("3", Game.Text(Up(1, "earnUI") + "upBtnMore/priceMoreNumTxt"));
        Game.Click(Up(1, "earnUI") + "upBtnMore");
        // Earn goes 1 → 2 from the single click and then up 3 more from the bulk click, which
        // makes 5, leaving 132 gold.
        Assert.Equal(5, Game.Line(1).getInfo().earnLv);
        Assert.Equal("132", Gold.ToString());
        Assert.False(Game.Active(Up(1, "earnUI") + "upBtnMore"));
        Game.NoExceptions();
    }

    [Fact]
    public void VideoRaisesAllThreeStatsOfLineThreeByUpToTenAndLevelHundredShowsMax()
    {
        Saved(4, "0", "2000", 3, a => a.engineDic[3] = Game.LineInfo(3, earn: 95, productivity: 90, belt: 91));
        Assert.False(Game.Active(Line(2) + "upBtns/adsUpBtn"));
        Assert.False(On(Line(3) + "upBtns/adsUpBtn"));
        Game.Do(Game.Ready(1000));
        Game.Do("wait 0.3");
        Game.Click(Line(3) + "upBtns/adsUpBtn");
        Game.Do(Game.Reward);
        Game.Do("wait 0.3");
        Assert.Equal("100", Game.Text(Up(3, "earnUI") + "outTxt"));
        // At productivity 100 the line reads 614/Min.
        Assert.Equal("614/Min", Game.Text(Up(3, "productivityUI") + "outTxt"));
        Assert.Equal("100", Game.Text(Up(3, "beltUI") + "outTxt"));
        foreach (string stat in new[] { "earnUI", "productivityUI", "beltUI" })
        {
            // A stat at 100 shows "Max" and its button can't be clicked.
            Assert.Equal("Max", Game.Text(Up(3, stat) + "upBtn/priceTxt"));
            Assert.False(On(Up(3, stat) + "upBtn"));
        }
        // With all three stats at the cap, the video upgrade button goes away.
        Assert.False(Game.Active(Line(3) + "upBtns/adsUpBtn"));
        Game.NoExceptions();
    }

    [Fact]
    public void FullBarLevelsUpUnlocksLineTwoAndPaysTheAward()
    {
        Game.Launch();
        Game.Agree();
        Game.SwipeUntilSold();
        Game.Do("wait 0.3");
        Game.Click(Up(1, "beltUI") + "upBtn");
        // On a fresh game one belt upgrade and some selling fill the bar, which turns the level
        // button on.
        Game.WaitFor(() => On(Top + "upBtn"), 90);
        Assert.Equal(1f, Game.Find(Top + "bar").GetComponent<Image>().fillAmount);
        Assert.Equal("LV 2", Game.Text(Line(2) + "lock(Clone)/Text"));

        Game.Click(Top + "upBtn");
        Assert.Equal("2", Game.Text(Top + "lvTxt"));
        Assert.False(On(Top + "upBtn"));
        // The tip writes the award in full with commas ($22,500). The two buttons show it
        // shortened: 22.5K, and 45K on sureButton2, twice as much.
        Assert.Equal("$22,500", Game.Text(Tip + "earnTxt"));
        Assert.Equal("22.5K", Game.Text(Tip + "sureButton/earnbg/earnTxt"));
        Assert.Equal("45K", Game.Text(Tip + "sureButton2/earnbg/earnTxt"));
        BigInteger before = Gold;
        Game.Click(Tip + "sureButton");
        // The plain sureButton pays the single award, 22500.
        Assert.Equal("22500", (Gold - before).ToString());
        Game.Do("wait 0.2");
        Assert.False(Game.Active("Canvas/commonTip"));
        Assert.True(On(Unlock(2) + "moneyBtn"));
        Assert.Equal("Unlock LV 2", Game.Text(Unlock(2) + "moneyBtn/Text"));
        Game.NoExceptions();
    }

    [Fact]
    public void AwardIsNineMinutesFromLevelThreeAndDoubledAfterAVideo()
    {
        // With needExp "0" the level button turns on within two seconds.
        Saved(5, "0", "0", 1);
        Game.WaitFor(() => On(Top + "upBtn"), 2);
        Game.Click(Top + "upBtn");
        Assert.Equal("$4,500", Game.Text(Tip + "earnTxt"));
        // The double button stays off until an ad is ready and a little over a second has gone by.
        Assert.False(On(Tip + "sureButton2"));
        Game.Do(Game.Ready(1000));
        Game.Do("wait 1.1");
        Game.Click(Tip + "sureButton2");
        // Gold is unchanged while the video plays. It rises only when Game.Reward arrives, and
        // then by twice the award: 2 × 4,500 = 9,000.
        Assert.Equal("0", Gold.ToString());
        Game.Do(Game.Reward);
        Assert.Equal("9000", Gold.ToString());
        Game.Do("wait 0.2");
        Assert.False(Game.Active("Canvas/commonTip"));
        Game.NoExceptions();
    }

    [Fact]
    public void LevelsUpToTheLastRowOfTheTableAndNoFurther()
    {
        // Levelling from 199 to 200 still works and still opens the award tip.
        Saved(199, "0", "0", 1);
        Game.WaitFor(() => On(Top + "upBtn"), 2);
        Game.Click(Top + "upBtn");
        Assert.Equal("200", Game.Text(Top + "lvTxt"));
        Assert.True(Game.Active("Canvas/commonTip"));
        Game.NoExceptions();

        // At level 200 the bar is full, but the level button stays off.
        Saved(200, "0", "0", 1);
        Game.Do("wait 1");
        Assert.Equal(1f, Game.Find(Top + "bar").GetComponent<Image>().fillAmount);
        Assert.False(On(Top + "upBtn"));
        Game.NoExceptions();
    }

    [Fact]
    public void FreeExpButtonOnEveryFourthLevelDrainsTheBarAfterAVideo()
    {
        // Level 12, a multiple of four, with 40000 exp still needed.
        Saved(12, "0", "40000", 1);
        Game.Do("wait 0.3");
        // The free-exp button shows only once an ad is ready, and it takes the place of the level
        // button.
        Assert.False(Game.Active(Top + "adsUpBtn"));
        Game.Do(Game.Ready(1000));
        Game.Do("wait 0.3");
        Assert.True(Game.Active(Top + "adsUpBtn"));
        Assert.False(Game.Active(Top + "upBtn"));
        Assert.Equal("Free EXP", Game.Text(Top + "adsUpBtn/Text"));

        Game.Click(Top + "adsUpBtn");
        Game.Do("wait 1");
        // needExp does not change while the video plays. The exp is given only on reward.
        Assert.Equal("40000", GameMgr.getInst().needExp.ToString());
        Assert.Equal("cc({\"adType\":2,\"adPlace\":1000})", UnityEngine.Player.SdkCalls.Last());
        Game.Do(Game.Reward);
        Game.WaitFor(() => On(Top + "upBtn"), 3);
        // The reward takes needExp down to zero or below, which turns the level button on and
        // hides the free-exp button.
        Assert.True(GameMgr.getInst().needExp <= 0);
        Assert.False(Game.Active(Top + "adsUpBtn"));
        Game.NoExceptions();
    }

    [Fact]
    public void LinesUnlockByVideosBeforeTheirLevelOrByCoinAtIt()
    {
        Saved(5, "0", "0", 3);
        Game.Do(Game.Ready(1000));
        Game.WaitFor("Canvas/eventUI/eventBtnAds", 2);
        Game.Click("Canvas/eventUI/eventBtnAds");
        Game.Do(Game.Reward);
        Assert.Equal("LV 8", Game.Text(Line(4) + "lock(Clone)/Text"));
        Assert.False(Game.Active("Canvas/subscriptionUI/openBtn"));

        Game.WaitFor(() => On(Top + "upBtn"), 2);
        Game.Click(Top + "upBtn");
        Assert.Equal(6, GameMgr.getInst().curLevelInfo.level);   // the row of the level reached, not the line's
        Game.Click(Tip + "sureButton");
        Game.Do("wait 0.6");
        Assert.Equal("0/2", Game.Text(Unlock(4) + "adsBtn/Text"));
        Assert.False(On(Unlock(4) + "moneyBtn"));
        Assert.False(On(Unlock(4) + "adsBtn"));
        Assert.Equal("LV 12", Game.Text(Line(5) + "lock(Clone)/Text"));
        for (int i = 0; i < 2; i++)
        {
            Assert.False(Game.Line(4).isUnlock());
            Game.Do(Game.Ready(1000));
            Game.Do("wait 0.6");
            Game.Click(Unlock(4) + "adsBtn");
            Game.Do(Game.Reward);
        }
        Assert.True(Game.Line(4).isUnlock());
        // The newly unlocked line starts with sellScale 2.
        Assert.Equal(2, Game.Line(4).sellScale);
        Assert.True(Game.Active("Canvas/openNewBeltEffect(Clone)"));
        Assert.True(Game.Active("Canvas/subscriptionUI/openBtn"));
        // The unlock effect is gone within 2.4 seconds.
        Game.Do("wait 2.4");
        Assert.Null(Game.Find("Canvas/openNewBeltEffect(Clone)"));
        Game.NoExceptions();

        // Three levels short, the two videos the label asks for unlock the line.
        Saved(5, "0", "1000", 3, a => a.engineDic[4] = Game.LineInfo(4, BeltState.normal));
        for (int i = 0; i < 2; i++)
        {
            Game.Do(Game.Ready(1000));
            Game.Do("wait 0.6");
            // The counter goes 0/2, then 1/2, one step per rewarded video.
            Assert.Equal(i + "/2", Game.Text(Unlock(4) + "adsBtn/Text"));
            Game.Click(Unlock(4) + "adsBtn");
            Game.Do(Game.Reward);
        }
        Assert.True(Game.Line(4).isUnlock());
        Game.NoExceptions();

        Saved(182, "0", "0", 40, a => a.engineDic[41] = Game.LineInfo(41, BeltState.normal));
        Game.Do("wait 0.6");
        Assert.False(Game.Active(Unlock(41) + "adsBtn"));
        Game.Click(Unlock(41) + "moneyBtn");
        Assert.True(Game.Line(41).isUnlock());
        Assert.True(Game.Active(Up(41, "earnUI") + "upBtn"));
        Assert.True(Game.Active("Canvas/openNewBeltEffect(Clone)"));
        Game.NoExceptions();

        // Level 3 reached with line 2 still locked: unlocking line 2 then offers line 3.
        Saved(2, "0", "0", 1, a => a.engineDic[2] = Game.LineInfo(2, BeltState.normal));
        Game.WaitFor(() => On(Top + "upBtn"), 2);
        Game.Click(Top + "upBtn");
        Game.Click(Tip + "sureButton");
        Game.Do("wait 0.6");
        Game.Click(Unlock(2) + "moneyBtn");
        Assert.Equal("0/1", Game.Text(Unlock(3) + "adsBtn/Text"));
        Game.NoExceptions();
    }

    [Fact]
    public void NumbersShowUnitSuffixesAndTheTopPanelCommas()
    {
        Saved(3, "1234567", "2000", 1);
        Game.Do("wait 0.2");
        // The top panel shows gold in full with commas, and next to it shortened with one decimal.
        Assert.Equal("$1,234,567", Game.Text(Top + "goldTxt"));
        Assert.Equal("$1.2M", Game.Text(Top + "goldUnitTxt"));
        Assert.Equal("$310", Game.Text(Up(1, "earnUI") + "upBtn/priceTxt"));

        GameMgr g = GameMgr.getInst();
        // 1,034,567 shows as "1M" and not "1.0M". Values under 1,000 show with no suffix.
        Assert.Equal("1M", g.getUnitOnePointString(1034567));
        Assert.Equal("999", g.getUnitOnePointString(999));
        // getUnitString cuts 1999 down to "1K" and does not round it up.
        Assert.Equal("1K", g.getUnitString(1999));
        // With 5 passed, the 20-digit value keeps 14 digits grouped with commas, followed by "M".
        Assert.Equal("12,345,678,901,234M", g.getUnitSpaceString(new BigInteger("12345678901234567890", 10), 5));
        string huge = "1" + new string('0', 123);
        // 10^123 comes back written out in full.
        Assert.Equal(huge, g.getUnitOnePointString(new BigInteger(huge, 10)));
        Game.NoExceptions();
    }
}
