using Host;
using UnityEngine;
using Xunit;

public class GuideTests
{
    /// <summary>
    /// Line names the first line clone without an "#id" suffix, and the pointer is looked up as a
    /// child of it.
    /// </summary>
    const string Line = "BeltScroll/line(Clone)/", Pointer = "guidePointer(Clone)", EventBtn = "Canvas/eventUI/eventBtn";

    /// <summary>
    /// Read live from the GameMgr singleton, so after a relaunch it gives the new game's step.
    /// </summary>
    static int Step { get { return GameMgr.getInst().guideIndex; } }

    [Fact]
    public void NewPlayerIsGuidedThroughSwipeUpgradeLevelUpUnlockAndEvent()
    {
        Options o = Game.Launch();
        Game.Agree();
        Game.Do("wait 0.2");
        Assert.True(Game.Active(Line + Pointer));
        // The Animator state tells the pointer poses apart: "point" for the swipe hint and
        // "point_1" for the upgrade hint.
        Assert.Equal("point", Game.Find(Line + Pointer).GetComponent<Animator>().currentState);
        Game.SwipeUntilSold();
        Assert.Equal(1, Step);
        Game.WaitFor(Line + Pointer, 120);
        Assert.Equal("point_1", Game.Find(Line + Pointer).GetComponent<Animator>().currentState);
        Game.Click(Line + "engineUI/upBtns/beltUI/upBtn");
        Game.Do("wait 0.1");
        Assert.Equal(2, Step);
        Assert.Null(Game.Find(Line + Pointer));

        // The pause saves the game, so the relaunch with o picks up at step 2 with no line
        // pointer.
        Game.Do("pause");
        Game.Launch(o);
        Assert.Equal(2, Step);
        Assert.Null(Game.Find(Line + Pointer));
        Game.WaitFor("Canvas/topPanel/" + Pointer, 120);
        Game.Click("Canvas/topPanel/upBtn");
        Game.Do("wait 1");
        Assert.Equal(3, Step);
        Assert.True(Game.Active("Canvas/commonTip/tip/sureButton"));
        // At step 3 the line pointer already exists but stays hidden until the level-up tip is
        // closed.
        Assert.NotNull(Game.Find(Line + Pointer));
        Assert.False(Game.Active(Line + Pointer));
        Game.Click("Canvas/commonTip/tip/sureButton");
        Game.Do("wait 0.2");
        Assert.True(Game.Active(Line + Pointer));
        Assert.Equal(1f, Game.Find(Line + Pointer).transform.parent.position.y, 3);
        Game.Click(Line + "engineUI/canLock(Clone)/moneyBtn");
        Game.Do("wait 0.1");
        Assert.Equal(4, Step);
        Assert.Null(Game.Find(Line + Pointer));

        Game.WaitFor(EventBtn + "/" + Pointer, 120);
        Game.Click(EventBtn);
        Game.Do("wait 0.1");
        Assert.Equal(5, Step);
        Assert.Null(Game.Find(EventBtn + "/" + Pointer));
        // Clicking the guided event gives one super-accelerate buff as well as ending the guide.
        Assert.Equal(1, GameMgr.getInst().superAccelerateNum);
        Game.NoExceptions();
    }

    [Fact]
    public void AMissedFirstEventIsOfferedAgainWithItsPointer()
    {
        Game.Launch(Game.Saved(2, 2, a => { a.guideIndex = 4; a.engineDic[3] = Game.LineInfo(3, BeltState.normal); }));
        Game.WaitFor(EventBtn + "/" + Pointer, 120);
        // Eleven seconds without a click lets the first event button lapse while the guide stays
        // at step 4.
        Game.Do("wait 11");
        Assert.False(Game.Active(EventBtn));
        Assert.Equal(4, Step);
        Game.WaitFor(EventBtn + "/" + Pointer, 120);
        Game.Click(EventBtn);
        Assert.Equal(5, Step);
        Game.NoExceptions();
    }
}
