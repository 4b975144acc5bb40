using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests
{
    const string Ready = "sdk {\"function\":\"receivedAdMsg\",\"msgType\":0,\"adType\":2,\"adPlace\":1000,\"hasAd\":1}";
    const string Reward = "sdk {\"function\":\"receivedAdMsg\",\"msgType\":1,\"adType\":2,\"reward\":1}";
    const string Top = "Canvas/topPanel/";
    const string Tip = "Canvas/commonTip/tip/";

    static string Line(int id) { return "BeltScroll/line(Clone)#" + id + "/engineUI/"; }
    static string Up(int id, string stat) { return Line(id) + "upBtns/" + stat + "/"; }
    static string Unlock(int id) { return Line(id) + "canLock(Clone)/"; }
    static bool On(string path) { return Game.Active(path) && Game.Find(path).GetComponent<Button>().interactable; }
    static void Click(string path) { Assert.Equal("clicked " + path, Game.Do("click " + path)); }
    static BigInteger Gold { get { return GameMgr.getInst().gold; } }
    static Engine Engine(int id) { return BeltScroll.getInst().GetEngine(id); }

    static EngineInfo L(int id, int earn = 1, int prod = 1, int belt = 1, int state = BeltState.unlock)
    {
        return new EngineInfo { id = id, earnLv = earn, productivityLv = prod, beltLv = belt, state = state };
    }

    /// <summary>Launches a returning player's save: past the guide, consent given, no offline time.</summary>
    static void Saved(int level, string gold, string needExp, params EngineInfo[] lines)
    {
        Options o = Game.Options();
        Directory.CreateDirectory(o.Data);
        string today = GameDataUtils.getCurDayString();
        Archive a = new Archive
        {
            level = level, gold = gold, needExp = needExp, loginNum = 3, guideIndex = 10, secretAgree = true,
            lastOffLineTime = DateTime.Now.Ticks, birthDay = today, preLoginDay = today, preAutoOpenEvaluateTime = today,
            engineDic = lines.ToDictionary(l => l.id), buffLst = new List<EventBuffInfo>(),
        };
        new BinarySaver().SerializeObject(a, Path.Combine(o.Data, "AAAA"));
        Game.Launch(o);
    }

    static void WaitFor(Func<bool> ok, int seconds = 90)
    {
        for (int i = 0; i < seconds * 10 && !ok(); i++) Game.Do("wait 0.1");
        Assert.True(ok());
    }

    [Fact]
    public void NewPlayerBuysUpgradesThatChangeTheLine()
    {
        Game.Launch();
        Game.Agree();
        for (int i = 0; i < 20 && Gold == 0; i++) Game.Do("drag 300 580 800 580 10");
        Game.Do("wait 0.3");
        Assert.True(On(Up(1, "beltUI") + "upBtn"));
        Assert.False(On(Up(1, "earnUI") + "upBtn"));
        Assert.False(On(Up(1, "productivityUI") + "upBtn"));
        Assert.Equal("$68", Game.Text(Up(1, "beltUI") + "upBtn/priceTxt"));
        Engine line = Engine(1);

        BigInteger before = Gold;
        Click(Up(1, "beltUI") + "upBtn");
        Assert.Equal((before - 68).ToString(), Gold.ToString());
        Assert.Equal("2", Game.Text(Up(1, "beltUI") + "outTxt"));
        Assert.Equal("$102", Game.Text(Up(1, "beltUI") + "upBtn/priceTxt"));
        Assert.Equal(GameMgr.getInst().getBeltSpeed(2), line.beltOut.velocity);
        Assert.Equal(GameMgr.getInst().getBeltSpeed(2), line.beltOut.mechanisms.OfType<Gear>().First().getVelocity());

        WaitFor(() => Gold >= 310 + 228);
        Game.Do("wait 0.3");
        Click(Up(1, "earnUI") + "upBtn");
        Click(Up(1, "productivityUI") + "upBtn");
        Assert.Equal("200", line.sellPrice.ToString());
        Assert.Equal("$390", Game.Text(Up(1, "earnUI") + "upBtn/priceTxt"));
        Game.Do("wait 0.3");
        Assert.Equal("26/Min", Game.Text(Up(1, "productivityUI") + "outTxt"));
        Assert.Equal(26, line.beltIn.materialMachine.createCountMinute);
        Game.NoExceptions();
    }

    [Fact]
    public void BulkButtonBuysEveryAffordableLevelAndAnotherStatsUpgradeHidesIt()
    {
        Saved(3, "2000", "2000", L(1));
        Click(Up(1, "beltUI") + "upBtn");
        Assert.True(Game.Active(Up(1, "beltUI") + "upBtnMore"));
        Assert.Equal("6", Game.Text(Up(1, "beltUI") + "upBtnMore/priceMoreNumTxt"));
        Assert.Equal("$1.6K", Game.Text(Up(1, "beltUI") + "upBtnMore/priceMoreTxt"));

        Click(Up(1, "earnUI") + "upBtn");
        Assert.False(Game.Active(Up(1, "beltUI") + "upBtnMore"));
        Assert.Equal("3", Game.Text(Up(1, "earnUI") + "upBtnMore/priceMoreNumTxt"));
        Click(Up(1, "earnUI") + "upBtnMore");
        Assert.Equal(5, Engine(1).getInfo().earnLv);
        Assert.Equal("132", Gold.ToString());
        Assert.False(Game.Active(Up(1, "earnUI") + "upBtnMore"));
        Game.NoExceptions();
    }

    [Fact]
    public void VideoRaisesAllThreeStatsOfLineThreeByUpToTenAndLevelHundredShowsMax()
    {
        Saved(4, "0", "2000", L(1), L(2), L(3, 95, 90, 91));
        Assert.False(Game.Active(Line(2) + "upBtns/adsUpBtn"));
        Assert.False(On(Line(3) + "upBtns/adsUpBtn"));
        Game.Do(Ready);
        Game.Do("wait 0.3");
        Click(Line(3) + "upBtns/adsUpBtn");
        Game.Do(Reward);
        Game.Do("wait 0.3");
        Assert.Equal("100", Game.Text(Up(3, "earnUI") + "outTxt"));
        Assert.Equal("614/Min", Game.Text(Up(3, "productivityUI") + "outTxt"));
        Assert.Equal("100", Game.Text(Up(3, "beltUI") + "outTxt"));
        foreach (string stat in new[] { "earnUI", "productivityUI", "beltUI" })
        {
            Assert.Equal("Max", Game.Text(Up(3, stat) + "upBtn/priceTxt"));
            Assert.False(On(Up(3, stat) + "upBtn"));
        }
        Assert.False(Game.Active(Line(3) + "upBtns/adsUpBtn"));
        Game.NoExceptions();
    }

    [Fact]
    public void FullBarLevelsUpUnlocksLineTwoAndPaysTheAward()
    {
        Game.Launch();
        Game.Agree();
        for (int i = 0; i < 20 && Gold == 0; i++) Game.Do("drag 300 580 800 580 10");
        Game.Do("wait 0.3");
        Click(Up(1, "beltUI") + "upBtn");
        WaitFor(() => On(Top + "upBtn"));
        Assert.Equal(1f, Game.Find(Top + "bar").GetComponent<Image>().fillAmount);
        Assert.Equal("LV 2", Game.Text(Line(2) + "lock(Clone)/Text"));

        Click(Top + "upBtn");
        Assert.Equal("2", Game.Text(Top + "lvTxt"));
        Assert.False(On(Top + "upBtn"));
        Assert.Equal("$22,500", Game.Text(Tip + "earnTxt"));
        Assert.Equal("22.5K", Game.Text(Tip + "sureButton/earnbg/earnTxt"));
        Assert.Equal("45K", Game.Text(Tip + "sureButton2/earnbg/earnTxt"));
        BigInteger before = Gold;
        Click(Tip + "sureButton");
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
        Saved(5, "0", "0", L(1));
        WaitFor(() => On(Top + "upBtn"), 2);
        Click(Top + "upBtn");
        Assert.Equal("$4,500", Game.Text(Tip + "earnTxt"));
        Assert.False(On(Tip + "sureButton2"));
        Game.Do(Ready);
        Game.Do("wait 1.1");
        Click(Tip + "sureButton2");
        Assert.Equal("0", Gold.ToString());
        Game.Do(Reward);
        Assert.Equal("9000", Gold.ToString());
        Game.Do("wait 0.2");
        Assert.False(Game.Active("Canvas/commonTip"));
        Game.NoExceptions();
    }

    [Fact]
    public void LevelsUpToTheLastRowOfTheTableAndNoFurther()
    {
        Saved(199, "0", "0", L(1));
        WaitFor(() => On(Top + "upBtn"), 2);
        Click(Top + "upBtn");
        Assert.Equal("200", Game.Text(Top + "lvTxt"));
        Assert.True(Game.Active("Canvas/commonTip"));
        Game.NoExceptions();

        Saved(200, "0", "0", L(1));
        Game.Do("wait 1");
        Assert.Equal(1f, Game.Find(Top + "bar").GetComponent<Image>().fillAmount);
        Assert.False(On(Top + "upBtn"));
        Game.NoExceptions();
    }

    [Fact]
    public void FreeExpButtonOnEveryFourthLevelDrainsTheBarAfterAVideo()
    {
        Saved(12, "0", "40000", L(1));
        Game.Do("wait 0.3");
        Assert.False(Game.Active(Top + "adsUpBtn"));
        Game.Do(Ready);
        Game.Do("wait 0.3");
        Assert.True(Game.Active(Top + "adsUpBtn"));
        Assert.False(Game.Active(Top + "upBtn"));
        Assert.Equal("Free EXP", Game.Text(Top + "adsUpBtn/Text"));

        Click(Top + "adsUpBtn");
        Game.Do("wait 1");
        Assert.Equal("40000", GameMgr.getInst().needExp.ToString());
        Game.Do(Ready.Replace("1000", "2000"));
        Click(Top + "adsUpBtn");
        Game.Do(Reward);
        WaitFor(() => On(Top + "upBtn"), 3);
        Assert.True(GameMgr.getInst().needExp <= 0);
        Assert.False(Game.Active(Top + "adsUpBtn"));
        Game.NoExceptions();
    }

    [Fact]
    public void LinesUnlockByVideosBeforeTheirLevelOrByCoinAtIt()
    {
        Saved(5, "0", "0", L(1), L(2), L(3));
        Game.Do(Ready);
        WaitFor(() => Game.Active("Canvas/eventUI/eventBtnAds"), 2);
        Click("Canvas/eventUI/eventBtnAds");
        Game.Do(Reward);
        Assert.Equal("LV 8", Game.Text(Line(4) + "lock(Clone)/Text"));
        Assert.False(Game.Active("Canvas/subscriptionUI/openBtn"));

        WaitFor(() => On(Top + "upBtn"), 2);
        Click(Top + "upBtn");
        Click(Tip + "sureButton");
        Game.Do("wait 0.6");
        Assert.Equal("0/2", Game.Text(Unlock(4) + "adsBtn/Text"));
        Assert.False(On(Unlock(4) + "moneyBtn"));
        Assert.False(On(Unlock(4) + "adsBtn"));
        Assert.Equal("LV 12", Game.Text(Line(5) + "lock(Clone)/Text"));
        for (int i = 0; i < 2; i++)
        {
            Assert.False(Engine(4).isUnlock());
            Game.Do(Ready);
            Game.Do("wait 0.6");
            Click(Unlock(4) + "adsBtn");
            Game.Do(Reward);
        }
        Assert.True(Engine(4).isUnlock());
        Assert.Equal(2, Engine(4).sellScale);
        Assert.True(Game.Active("Canvas/openNewBeltEffect(Clone)"));
        Assert.True(Game.Active("Canvas/subscriptionUI/openBtn"));
        Game.Do("wait 2.4");
        Assert.Null(Game.Find("Canvas/openNewBeltEffect(Clone)"));
        Game.NoExceptions();

        Saved(182, "0", "0", Enumerable.Range(1, 40).Select(id => L(id)).Append(L(41, state: BeltState.normal)).ToArray());
        Game.Do("wait 0.6");
        Assert.False(Game.Active(Unlock(41) + "adsBtn"));
        Click(Unlock(41) + "moneyBtn");
        Assert.True(Engine(41).isUnlock());
        Assert.True(Game.Active(Up(41, "earnUI") + "upBtn"));
        Assert.True(Game.Active("Canvas/openNewBeltEffect(Clone)"));
        Game.NoExceptions();
    }

    [Fact]
    public void NumbersShowUnitSuffixesAndTheTopPanelCommas()
    {
        Saved(3, "1234567", "2000", L(1));
        Game.Do("wait 0.2");
        Assert.Equal("$1,234,567", Game.Text(Top + "goldTxt"));
        Assert.Equal("$1.2M", Game.Text(Top + "goldUnitTxt"));
        Assert.Equal("$310", Game.Text(Up(1, "earnUI") + "upBtn/priceTxt"));

        GameMgr g = GameMgr.getInst();
        Assert.Equal("1M", g.getUnitOnePointString(1034567));
        Assert.Equal("999", g.getUnitOnePointString(999));
        Assert.Equal("1K", g.getUnitString(1999));
        Assert.Equal("12,345,678,901,234M", g.getUnitSpaceString(new BigInteger("12345678901234567890", 10), 5));
        string huge = "1" + new string('0', 123);
        Assert.Equal(huge, g.getUnitOnePointString(new BigInteger(huge, 10)));
        Game.NoExceptions();
    }
}
