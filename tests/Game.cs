using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host's scenes, each test with its own save folder, and drives it with the host's commands.</summary>
static class Game
{
    public static Options Options(bool fresh = true)
    {
        Options o = new Options { Data = Path.Combine(Path.GetTempPath(), "idlefactory-tests", Guid.NewGuid().ToString("N")) };
        UnityEngine.Purchasing.FakeStore.Reset();
        return o;
    }

    /// <summary>Launches and waits until the "game" scene runs.</summary>
    public static Options Launch(Options o = null)
    {
        o = o ?? Options();
        Scenes.Start(o);
        for (int i = 0; i < 600 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "game"; i++) Player.Frame();
        Player.Run(0.5f);
        return o;
    }

    /// <summary>Launches the game's own test archive: level 180, 40 lines running.</summary>
    public static Options LaunchTestArchive()
    {
        Options o = Options();
        o.TestArchive = true;
        return Launch(o);
    }

    public static string Do(string command) { return Commands.Run(command); }
    public static GameObject Find(string path) { return Commands.Find(path); }
    public static string Text(string path) { return Find(path).GetComponent<Text>().text; }
    public static bool Active(string path) { GameObject go = Find(path); return go != null && go.activeInHierarchy; }
    /// <summary>Clicks and asserts that the click reached the button (active and interactable).</summary>
    public static void Click(string path) { Assert.Equal("clicked " + path, Do("click " + path)); }
    public static void Agree() { Click("Canvas/secretUI/startUI/askbg/agreeBtn"); }
    public static Engine Line(int id) { return BeltScroll.getInst().GetEngine(id); }
    public static void NoExceptions() { Assert.Empty(Player.Exceptions.Select(e => e.ToString())); }

    /// <summary>Plays on in steps of 0.1 s until ok holds, and asserts that it does within the seconds given.</summary>
    public static void WaitFor(Func<bool> ok, int seconds, string what = null)
    {
        for (int i = 0; i < seconds * 10 && !ok(); i++) Do("wait 0.1");
        Assert.True(ok(), what);
    }
    public static void WaitFor(string path, int seconds) { WaitFor(() => Active(path), seconds, path); }

    /// <summary>A new player's swipes on line 1, until its first item is sold (20 at the most).</summary>
    public static void SwipeUntilSold()
    {
        for (int i = 0; i < 20 && GameMgr.getInst().gold == 0; i++) Do("drag 300 580 800 580 10");
    }

    /// <summary>The SDK's message of an ad, as the host's sdk command takes it.</summary>
    public static string AdMessage(string fields) { return "sdk {\"function\":\"receivedAdMsg\"," + fields + "}"; }
    /// <summary>The SDK's message that a video is ready at the place.</summary>
    public static string Ready(int place) { return AdMessage("\"msgType\":0,\"adType\":2,\"adPlace\":" + place + ",\"hasAd\":1"); }
    /// <summary>The SDK's message that the video played to its end and earns its reward.</summary>
    public static readonly string Reward = AdMessage("\"msgType\":1,\"adType\":2,\"reward\":1");

    /// <summary>Buys the monthly subscription, paid at the store.</summary>
    public static void Subscribe()
    {
        UnityEngine.Purchasing.FakeStore.MarkPaid("vip_monthly");
        Do("click Canvas/subscriptionUI/openBtn");
        Do("click Canvas/subscriptionUI/subscriptionPanel(Clone)/buyBtn");
        Do("wait 0.5");
        Assert.True(GameMgr.getInst().subscriptionState);
    }

    /// <summary>The time left on each boost in the event bar's buff list.</summary>
    public static string[] Buffs() { Transform t = Find("Canvas/eventUI/buffList").transform; return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).Find("timeTxt").GetComponent<Text>().text).ToArray(); }

    /// <summary>A line's saved stats: level 1 on all three unless given, unlocked unless another state is given.</summary>
    public static EngineInfo LineInfo(int id, int state = BeltState.unlock, int earn = 1, int productivity = 1, int belt = 1)
    {
        return new EngineInfo { id = id, earnLv = earn, productivityLv = productivity, beltLv = belt, state = state };
    }

    /// <summary>
    /// Options whose data folder holds a returning player's save, last played now: consent given, guide done, born and
    /// last logged in today, login 3, far from the next level (1,000,000 exp to go), no boosts, lines 1..unlockedLines
    /// unlocked (LineInfo). edit sets what differs.
    /// </summary>
    public static Options Saved(int level, int unlockedLines, Action<Archive> edit = null)
    {
        Options o = Options();
        string today = GameDataUtils.getCurDayString();
        Archive a = new Archive
        {
            level = level, needExp = "1000000", loginNum = 3, secretAgree = true, guideIndex = 10, birthDay = today, preLoginDay = today,
            lastOffLineTime = DateTime.Now.Ticks, buffLst = new List<EventBuffInfo>(),
            engineDic = Enumerable.Range(1, unlockedLines).ToDictionary(id => id, id => LineInfo(id)),
        };
        Write(o, a, edit);
        return o;
    }

    /// <summary>Changes the archive the game saved under o.Data (time away, an older game).</summary>
    public static void EditArchive(Options o, Action<Archive> edit) { Write(o, new BinarySaver().DeserializeObject(ArchiveFile(o)), edit); }

    static string ArchiveFile(Options o) { return Path.Combine(o.Data, "AAAA"); }

    static void Write(Options o, Archive a, Action<Archive> edit)
    {
        edit?.Invoke(a);
        Directory.CreateDirectory(o.Data);
        new BinarySaver().SerializeObject(a, ArchiveFile(o));
    }
}
