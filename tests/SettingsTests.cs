/*
 * Drives the settings, consent, language and rating screens end to end by clicking UI paths and
 * asserting which objects are active, what they show and what the save holds. Each test starts
 * either a default game, where Agree clears the consent dialog, or a save built by Saved. A second
 * Game.Launch with the same Options then checks what was kept.
 */
using System;
using Host;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    const string Ask = "Canvas/secretUI/startUI/askbg/", ReAsk = "Canvas/secretUI/startUI/reAskbg/", Data = "Canvas/secretUI/dataMgrUI/", Tip = "Canvas/commonTip/tip/";
    /// <summary>
    /// Clone-suffixed paths exist only while their panel is open, so closed panels are checked with
    /// Game.Find returning null rather than Game.Active.
    /// </summary>
    const string Set = "Canvas/setPanel(Clone)/", Lang = "Canvas/languagePanel(Clone)/", Rate = "Canvas/evaluatePanel(Clone)/", Unlock = "BeltScroll/line(Clone)/engineUI/canLock(Clone)/moneyBtn";

    /// <summary>A returning player's save (Game.Saved) with line lines + 1 made but still locked.</summary>
    static Options Saved(int level, int lines, Action<Archive> edit = null)
    {
        return Game.Saved(level, lines, a => { a.engineDic[lines + 1] = Game.LineInfo(lines + 1, BeltState.normal); edit?.Invoke(a); });
    }

    /// <summary>
    /// The 0.1 s wait runs frames before callers read the panel's checkmarks.
    /// </summary>
    static void OpenLanguages() { Game.Click("Canvas/topPanel/setBtn"); Game.Click(Set + "languageBtn"); Game.Do("wait 0.1"); }

    [Fact]
    public void SettingsPanelOpensPrivacyLanguageStoreAndCloses()
    {
        Game.Launch();
        Game.Agree();
        Game.Click("Canvas/topPanel/setBtn");
        Game.Click(Set + "secretBtn");
        Assert.True(Game.Active(Data + "btnbg/collectBtn"));
        Assert.False(Game.Active(Data + "collectMsg"));
        Game.Click(Data + "btnbg/closeBtn");
        Assert.False(Game.Active("Canvas/secretUI"));
        Game.Click(Set + "dianzhanBtn");
        Assert.Contains("play.google.com", Assert.Single(Player.OpenedUrls));
        Game.Click(Set + "languageBtn");
        Assert.True(Game.Active(Lang + "Button1/gou"));
        // Opening languages removes the settings panel, so settings must be reopened to test its
        // own close button.
        Assert.Null(Game.Find(Set + "closeBtn"));
        Game.Click(Lang + "closeBtn");
        Assert.Null(Game.Find(Lang + "closeBtn"));
        Game.Click("Canvas/topPanel/setBtn");
        Game.Click(Set + "closeBtn");
        Assert.Null(Game.Find(Set + "closeBtn"));
        Game.NoExceptions();
    }

    [Fact]
    public void ConsentShowsUntilAgreedAndIsKeptInTheSave()
    {
        Options o = Game.Launch();
        Game.Click(Ask + "msgBtn");
        Assert.False(Game.Active(Ask + "msg1"));
        Assert.True(Game.Active(Ask + "msg2"));
        Game.Click(Ask + "msgBtn");
        Assert.True(Game.Active(Ask + "msg1"));
        Assert.False(Game.Active(Ask + "msg2"));
        // Disagreeing moves to the reAskbg dialog, whose agree button is the second chance.
        Game.Click(Ask + "disagreeBtn");
        Assert.False(Game.Active(Ask + "agreeBtn"));
        Game.Click(ReAsk + "agreeBtn");
        Assert.False(Game.Active("Canvas/secretUI"));
        // Relaunching with the same Options shows the agreement was written to the save, so the
        // consent UI stays hidden.
        Game.Do("pause");
        Game.Launch(o);
        Assert.True(GameMgr.getInst().secretAgree);
        Assert.False(Game.Active("Canvas/secretUI"));
        Game.NoExceptions();
    }

    [Fact]
    public void ConsentAndDataPageQuitButtonsEndTheGameDeleteClearsPrefs()
    {
        Game.Launch();
        Game.Click(Ask + "disagreeBtn");
        Game.Click(ReAsk + "quitBtn");
        Assert.True(Player.QuitRequested);

        Options o = Saved(1, 1);
        Game.Launch(o);
        // This pref shows which data-page button clears PlayerPrefs: quit keeps the 3, and delete
        // wipes it so the -1 default comes back.
        PlayerPrefs.SetInt("languageID", 3);
        Game.Click("Canvas/topPanel/setBtn");
        Game.Click(Set + "secretBtn");
        Game.Click(Data + "btnbg/collectBtn");
        Assert.False(Game.Active(Data + "btnbg"));
        Game.Click(Data + "collectMsg/closeBtn");
        Assert.False(Game.Active("Canvas/secretUI"));
        Game.Click(Set + "secretBtn");
        Game.Click(Data + "btnbg/quitBtn");
        Assert.True(Player.QuitRequested);
        Assert.Equal(3, PlayerPrefs.GetInt("languageID", -1));

        Game.Launch(o);
        Game.Click("Canvas/topPanel/setBtn");
        Game.Click(Set + "secretBtn");
        Game.Click(Data + "btnbg/deleteBtn");
        Assert.True(Player.QuitRequested);
        Assert.Equal(-1, PlayerPrefs.GetInt("languageID", -1));
        Game.NoExceptions();
    }

    [Fact]
    public void LanguageStartsFromTheDeviceSwitchesOpenTextsAndStays()
    {
        // An offline time an hour back opens the away tip on launch, which must be dismissed, and
        // gives a translated message to check after relaunch.
        Options o = Saved(2, 1, a => a.lastOffLineTime = DateTime.Now.AddHours(-1).Ticks);
        o.Language = SystemLanguage.German;
        Game.Launch(o);
        Game.Click(Tip + "sureButton");
        // Under a German device the unlock text starts in English and becomes the (de) form once
        // the language panel opens with Button4 checked.
        Assert.Equal("Unlock LV 2", Game.Text(Unlock + "/Text"));
        OpenLanguages();
        Assert.True(Game.Active(Lang + "Button4/gou"));
        Assert.Equal("Unlock LV (de) 2", Game.Text(Unlock + "/Text"));
        // Choosing Button2 moves the checkmark and updates both the open panel and the line's
        // unlock text without reopening anything.
        Game.Click(Lang + "Button2");
        Assert.False(Game.Active(Lang + "Button4/gou"));
        Assert.True(Game.Active(Lang + "Button2/gou"));
        Assert.Equal("Close (ja)", Game.Text(Lang + "closeBtn/Text"));
        Assert.Equal("Unlock LV (ja) 2", Game.Text(Unlock + "/Text"));

        // The relaunch keeps ja despite the German device, so the choice is stored rather than
        // re-read from the device.
        Game.Launch(o);
        Assert.Equal("While you were away your lines earned (ja)", Game.Text(Tip + "msgTxt"));
        Assert.Equal("Unlock LV (ja) 2", Game.Text(Unlock + "/Text"));
        OpenLanguages();
        Assert.True(Game.Active(Lang + "Button2/gou"));
        Assert.False(Game.Active(Lang + "Button4/gou"));

        Options spanish = Game.Options();
        spanish.Language = SystemLanguage.Spanish;
        Game.Launch(spanish);
        Game.Agree();
        OpenLanguages();
        Assert.True(Game.Active(Lang + "Button1/gou"));
        Game.NoExceptions();
    }

    [Fact]
    public void RatingOpensAtTwoMinutesOnceNoTipIsOpenAndAtTenMinutesOnceADay()
    {
        Options o = Saved(1, 1, a => a.lastOffLineTime = DateTime.Now.AddHours(-1).Ticks);
        Game.Launch(o);
        // At 125 s the two-minute mark has passed, but the away tip is still open, so no rating
        // panel yet.
        Game.Do("wait 125");
        Assert.Null(Game.Find(Rate));
        Game.Click(Tip + "sureButton");
        Game.Do("wait 0.2");
        Game.Click(Rate + "scorePanel/closeBtn");
        // About 605 s into this launch, and after one panel, no second one appears.
        Game.Do("wait 480");
        Assert.Null(Game.Find(Rate));

        // A new launch brackets the ten-minute trigger: no panel at 590 s, and one open by 620 s.
        Game.Launch(o);
        Game.Do("wait 590");
        Assert.Null(Game.Find(Rate));
        Game.Do("wait 30");
        Assert.True(Game.Active(Rate + "scorePanel/star4"));
        Game.NoExceptions();
    }

    [Fact]
    public void RatingOnLineFiveStarsLeadToStoreOrFeedbackAndEveryWayOutCloses()
    {
        const string star = Rate + "scorePanel/star", go = Rate + "scorePanel/continueBtn", send = Rate + "commentPanel/sendBtn";
        // Each way is a click sequence in which a one-character step is a star index and anything
        // else is a full path. For example, {"2","4",go} shows Feedback, then the store label,
        // then opens the store URL.
        string[][] ways = { new[] { "2", "4", go }, new[] { "1", go, send }, new[] { "0", go, Rate + "commentPanel/closeBtn" }, new[] { "3", Rate + "scorePanel/nextTimeBtn" }, new[] { Rate + "scorePanel/closeBtn" } };
        foreach (string[] way in ways)
        {
            Game.Launch(Saved(12, 4));
            Game.Click(Unlock);
            Game.Do("wait 0.1");
            Assert.False(Game.Active(go));
            foreach (string step in way)
            {
                Game.Click(step.Length == 1 ? star + step : step);
                Game.Do("wait 0.1");
                if (step == "2")
                {
                    Assert.True(Game.Active(star + "2/mask"));
                    Assert.False(Game.Active(star + "3/mask"));
                    Assert.Equal("Feedback", Game.Text(go + "/Text"));
                }
                if (step == "4") Assert.Equal("Google Play", Game.Text(go + "/Text"));
            }
            Assert.Null(Game.Find(Rate));
            // IndexOf > 0 suffices because neither "4" nor send is ever a first step. Only a store
            // or feedback exit sets isEvaluate and leaves rejectEvaluateNum at 0, and every other
            // exit leaves it at 1.
            bool store = Array.IndexOf(way, "4") > 0, rated = store || Array.IndexOf(way, send) > 0;
            Assert.Equal(store, Player.OpenedUrls.Count == 1);
            Assert.Equal(rated, GameMgr.getInst().isEvaluate);
            Assert.Equal(rated ? 0 : 1, GameMgr.getInst().rejectEvaluateNum);
            Game.NoExceptions();
        }

        Game.Launch(Saved(12, 4, a => a.isEvaluate = true));
        Game.Click(Unlock);
        Game.Do("wait 0.1");
        Assert.Equal(BeltState.unlock, GameMgr.getInst().getEngineInfo(5).state);
        Assert.Null(Game.Find(Rate));
    }
}
