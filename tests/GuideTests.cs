using Host;
using UnityEngine;
using Xunit;

public class GuideTests
{
    const string Line = "BeltScroll/line(Clone)/", Pointer = "guidePointer(Clone)", EventBtn = "Canvas/eventUI/eventBtn";

    static void Click(string path) { Assert.Equal("clicked " + path, Game.Do("click " + path)); }
    static int Step { get { return GameMgr.getInst().guideIndex; } }

    static void WaitFor(string path)
    {
        for (int i = 0; i < 120 && !Game.Active(path); i++) Game.Do("wait 1");
        Assert.True(Game.Active(path), path);
    }

    [Fact]
    public void NewPlayerIsGuidedThroughSwipeUpgradeLevelUpUnlockAndEvent()
    {
        Options o = Game.Launch();
        Game.Agree();
        Game.Do("wait 0.2");
        Assert.True(Game.Active(Line + Pointer));
        Assert.Equal("point", Game.Find(Line + Pointer).GetComponent<Animator>().currentState);
        for (int i = 0; i < 20 && GameMgr.getInst().gold == 0; i++) Game.Do("drag 300 580 800 580 10");
        Assert.Equal(1, Step);
        WaitFor(Line + Pointer);
        Assert.Equal("point_1", Game.Find(Line + Pointer).GetComponent<Animator>().currentState);
        Click(Line + "engineUI/upBtns/beltUI/upBtn");
        Game.Do("wait 0.1");
        Assert.Equal(2, Step);
        Assert.Null(Game.Find(Line + Pointer));

        Game.Do("pause");
        Game.Launch(o);
        Assert.Equal(2, Step);
        Assert.Null(Game.Find(Line + Pointer));
        WaitFor("Canvas/topPanel/" + Pointer);
        Click("Canvas/topPanel/upBtn");
        Game.Do("wait 1");
        Assert.Equal(3, Step);
        Assert.True(Game.Active("Canvas/commonTip/tip/sureButton"));
        Assert.NotNull(Game.Find(Line + Pointer));
        Assert.False(Game.Active(Line + Pointer));
        Click("Canvas/commonTip/tip/sureButton");
        Game.Do("wait 0.2");
        Assert.True(Game.Active(Line + Pointer));
        Assert.Equal(1f, Game.Find(Line + Pointer).transform.parent.position.y, 3);
        Click(Line + "engineUI/canLock(Clone)/moneyBtn");
        Game.Do("wait 0.1");
        Assert.Equal(4, Step);
        Assert.Null(Game.Find(Line + Pointer));

        WaitFor(EventBtn + "/" + Pointer);
        Click(EventBtn);
        Game.Do("wait 0.1");
        Assert.Equal(5, Step);
        Assert.Null(Game.Find(EventBtn + "/" + Pointer));
        Assert.Equal(1, GameMgr.getInst().superAccelerateNum);
        Game.NoExceptions();
    }

    [Fact]
    public void AMissedFirstEventIsOfferedAgainWithItsPointer()
    {
        Game.Launch(SettingsTests.Saved(2, 2, a => a.guideIndex = 4));
        WaitFor(EventBtn + "/" + Pointer);
        Game.Do("wait 11");
        Assert.False(Game.Active(EventBtn));
        Assert.Equal(4, Step);
        WaitFor(EventBtn + "/" + Pointer);
        Click(EventBtn);
        Assert.Equal(5, Step);
        Game.NoExceptions();
    }
}
