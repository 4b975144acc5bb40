/*
 * Covers saving and loading. It checks that BinarySaver round-trips an Archive and returns null
 * when the file holds another type. It also checks that pause and quit each save, that a new day
 * bumps loginDay once, and that time away is paid through the offline tip. The last test checks
 * that a refused or truncated save file, ClearSave and TestArchive each start their own game.
 * Every test writes into the data folder from Game.Options(), where the save is the file "AAAA".
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void BinarySaverKeepsLinesAndBuffsAndRefusesAnotherType()
    {
        string dir = Game.Options().Data;
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, "AAAA");
        // Gold is kept as a 30-digit string, longer than any built-in integer type.
        Archive archive = new Archive { level = 7, gold = "123456789012345678901234567890" };
        archive.engineDic = new Dictionary<int, EngineInfo> { { 2, new EngineInfo { id = 2, earnLv = 3, state = BeltState.unlock } } };
        archive.buffLst = new List<EventBuffInfo> { new EventBuffInfo { type = gameEventType.ads, times = 40, totalTime = 300 } };
        BinarySaver saver = new BinarySaver();
        saver.SerializeObject(archive, path);

        Archive back = saver.DeserializeObject(path);
        Assert.Equal(7, back.level);
        Assert.Equal("123456789012345678901234567890", back.gold);
        Assert.Equal(3, back.engineDic[2].earnLv);
        Assert.Equal(gameEventType.ads, back.buffLst[0].type);
        Assert.Equal(40, back.buffLst[0].times);

        saver.SerializeObject(new EngineInfo { id = 1 }, path);
        // Loading a file that holds an EngineInfo gives null, not an exception.
        Assert.Null(saver.DeserializeObject(path));
    }

    [Fact]
    public void FirstLaunchStartsFreshAndTheNextGoesOnFromWhatPauseAndQuitSaved()
    {
        Host.Options o = Game.Options();
        Directory.CreateDirectory(o.Data);
        File.WriteAllText(Path.Combine(o.Data, "PlayerPrefs.json"), "{\"languageID\":3}");
        Game.Launch(o);
        // A languageID written to PlayerPrefs.json before the first launch is not there once the
        // game has started.
        Assert.Equal(-1, PlayerPrefs.GetInt("languageID", -1));
        Game.Agree();
        GameMgr m = GameMgr.getInst();
        m.addGold(5000);
        Assert.True(m.upGradeLevel());
        m.createBuffByAds(600);
        m.addBuffNum(gameEventType.mysteriousGift);
        Game.Do("pause");

        Game.Launch(o); // the paused game ended without a quit
        m = GameMgr.getInst();
        Assert.False(Game.Active("Canvas/secretUI"));
        Assert.Equal("2", Game.Text("Canvas/topPanel/lvTxt"));
        Assert.Equal("$5,000", Game.Text("Canvas/topPanel/goldTxt"));
        // Two lines open and the 600-second ads buff both come back after the pause.
        Assert.Equal(2, m.getOpenEngineNum());
        Assert.Equal(600, m.getEventBuffByType(gameEventType.ads).times);
        Assert.Equal(1, m.getBuffNum(gameEventType.mysteriousGift));
        m.addGold(1000, false);
        Game.Do("quit");

        // Setting preLoginDay to a past day makes the next launch count a new login day and report
        // it to the SDK.
        Game.EditArchive(o, a => a.preLoginDay = "20000101");
        Game.Launch(o);
        Assert.Equal("$6,000", Game.Text("Canvas/topPanel/goldTxt"));
        Assert.Equal(2, ArchiveMgr.getInst().curArchive.loginDay);
        Assert.Contains("AGEverydayLoginEvent({\"day\":0,\"level\":2,\"maxLine\":1})", Player.SdkCalls);
        Game.Do("quit");
        Game.Launch(o);
        // Relaunching on the same day leaves loginDay at 2.
        Assert.Equal(2, ArchiveMgr.getInst().curArchive.loginDay);
        Game.NoExceptions();
    }

    [Fact]
    public void AfterTwoMinutesAwayTheOfflineTipPaysTheLastLinesEarningsAndWhatTheAdsBoostHadLeft()
    {
        Host.Options o = Game.Launch();
        Game.Agree();
        Game.Do("quit");
        Game.EditArchive(o, a =>
        {
            // Moving lastOffLineTime back 300 seconds in ticks makes the game count about five
            // minutes away.
            a.lastOffLineTime -= System.TimeSpan.FromSeconds(300).Ticks;
            a.buffLst.Add(new EventBuffInfo { type = gameEventType.ads, times = 60, totalTime = 60 });
        });
        Game.Launch(o);
        GameMgr m = GameMgr.getInst();
        Assert.InRange(m.offLineSecond, 300, 310);
        // The 60 seconds left on the ads boost are used up in the offline pay and the buff list is
        // emptied. Worked through: 300 s away gives (300 + 60) × 2000 / 240 = 3000.
        Assert.Empty(m.buffLst);
        // line 1 (100 a piece, 20 a minute) for the time away and the boost's 60 s left
        BigInteger earned = new BigInteger((m.offLineSecond + 60) * 2000 / 240);
        Assert.Equal("$" + m.getUnitSpaceString(earned, 5), Game.Text("Canvas/commonTip/tip/earnTxt"));
        Game.Do("click Canvas/commonTip/tip/sureButton");
        Assert.Equal(earned.ToString(), m.gold.ToString());

        Game.Do("pause"); // then the clock moves on 150 s
        FieldInfo clock = typeof(GameMgr).GetField("lastOffLineTime", BindingFlags.NonPublic | BindingFlags.Instance);
        // lastOffLineTime is private, so reflection moves it back 150 seconds while the game is
        // paused. Resuming then counts the gap.
        clock.SetValue(m, (long)clock.GetValue(m) - System.TimeSpan.FromSeconds(150).Ticks);
        Game.Do("resume");
        Assert.InRange(m.offLineSecond, 150, 155);
        // This time there is no boost left, so the pay is just offLineSecond × 2000 / 240.
        Assert.Equal("$" + m.getUnitSpaceString(new BigInteger(m.offLineSecond * 2000 / 240), 5), Game.Text("Canvas/commonTip/tip/earnTxt"));
        Game.NoExceptions();
    }

    [Fact]
    public void RefusedFileClearSaveAndTestArchiveEachStartAGameOfTheirOwn()
    {
        Host.Options o = Game.Options();
        Directory.CreateDirectory(o.Data);
        new BinarySaver().SerializeObject(new EngineInfo { id = 9 }, Path.Combine(o.Data, "AAAA"));
        Game.Launch(o);
        // A save file holding another type is logged as an error archive, and the game starts at
        // level 1.
        Assert.Contains("Warning: error archive.", Player.Log);
        Assert.Equal("1", Game.Text("Canvas/topPanel/lvTxt"));
        Game.Agree();
        GameMgr.getInst().addGold(700, false);
        Game.Do("quit");

        o.ClearSave = true;
        Game.Launch(o);
        // ClearSave throws away the 700 gold saved before and shows the start screen again.
        Assert.Equal("$0", Game.Text("Canvas/topPanel/goldTxt"));
        Assert.True(Game.Active("Canvas/secretUI/startUI"));

        File.WriteAllBytes(Path.Combine(o.Data, "AAAA"), new byte[] { 0, 1, 0, 0, 0, 255 });   // a truncated file
        o.ClearSave = false;
        Game.Launch(o);
        Assert.Equal("1", Game.Text("Canvas/topPanel/lvTxt"));
        Game.NoExceptions();

        o.TestArchive = true;
        Game.Launch(o);
        // TestArchive starts at level 180 with 40 lines unlocked.
        Assert.Equal("180", Game.Text("Canvas/topPanel/lvTxt"));
        Assert.Equal(40, GameMgr.getInst().getUnlockEngineNum());
        Game.NoExceptions();
    }
}
