/*
 * Checks touch input on the belt scroll. This covers horizontal swipes that speed up belts and
 * move the guide on, and vertical drags that move the camera, glide after release and spring back
 * past the top. It also checks which lines are shown or hidden around the camera and how many may
 * be loading at once. The tests run either a fresh game or the test archive, drive the mouse
 * through Game.Do drag commands or Player.SetMouse with Player.Frame, and then read belt
 * velocities, camera y and the lines' active flags.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Scrolling and swipes. The test archive has 40 lines running (line i at y = 3i - 5) and the camera on line 40.</summary>
public class ScrollTests
{
    static float CameraY { get { return Camera.main.transform.position.y; } }

    [Fact]
    public void FirstSwipeOnLine1SpeedsItsBeltEasesBackAndEndsGuideStep1()
    {
        Game.Launch();
        Game.Agree();
        Assert.True(Game.Active("BeltScroll/line(Clone)/guidePointer(Clone)"));
        Transform item = Game.Line(1).beltIn.itemMachines[0].transform;
        Game.Do("drag 800 580 300 580 2");   // a fast leftward swipe over line 1 speeds nothing
        Game.Do("drag 300 1156 800 1156 10");   // over line 2, still locked
        // Neither swipe moves anything: the belt stays still, the first item stays at x = -2.6 and
        // the guide stays at step 0.
        Assert.Equal((0f, -2.6f, 0), (Game.Line(1).beltIn.velocity, item.position.x, GameMgr.getInst().guideIndex));
        Game.Do("drag 300 580 800 580 10");
        Game.Do("wait 0.2");
        Assert.InRange(Game.Line(1).beltIn.velocity, -1.3f, -0.8f);
        Assert.True(item.position.x > -2.2f);
        Game.Do("wait 1");
        // A second later the belt is back to rest and guide step 1 is done.
        Assert.Equal(0f, Game.Line(1).beltIn.velocity);
        Assert.Equal(1, GameMgr.getInst().guideIndex);
        Assert.False(Game.Active("BeltScroll/line(Clone)/guidePointer(Clone)"));
        Game.Do("drag 540 1500 540 1500 2");   // a tap after the swipes counts none
        Assert.Equal(2, GameMgr.getInst().dragNum);
        Game.NoExceptions();
    }

    [Fact]
    public void VerticalDragScrollsGlidesSpringsBackAndHidesFarLinesWithAtMostEightLoading()
    {
        Game.LaunchTestArchive();
        Game.Agree();
        Assert.Equal(112.5f, CameraY);
        int most = 0;
        for (int i = 0; i < 600; i++)
        {
            Game.Do("wait 0.1");
            // Over 60 seconds, polled every 0.1 s, this records the most lines that were shown and
            // loading at the same time.
            most = Math.Max(most, Enumerable.Range(1, 40).Count(id => Game.Line(id).gameObject.activeSelf && Game.Line(id).isLoading()));
        }
        Assert.Equal(8, most);
        Assert.Equal((false, true, true), (Game.Line(30).gameObject.activeSelf, Game.Line(39).gameObject.activeSelf, Game.Line(41).gameObject.activeSelf));

        Game.Do("drag 540 300 540 1500 10");   // the finger goes up, the camera down
        Assert.InRange(CameraY, 106f, 108f);
        Assert.Equal((true, false, true), (Game.Line(36).gameObject.activeSelf, Game.Line(41).gameObject.activeSelf, Game.Line(40).gameObject.activeSelf));
        Game.Do("drag 540 1500 540 300 10");
        Assert.True(Game.Line(41).gameObject.activeSelf);
        Assert.False(Game.Line(36).gameObject.activeSelf);

        // A fast three-step drag leaves speed behind, so the camera keeps moving after release.
        Game.Do("drag 540 1800 540 100 3");
        float released = CameraY;
        Game.Do("wait 0.1");
        Assert.True(CameraY > released + 1);   // it glides on
        for (int i = 0; i < 3; i++) Game.Do("drag 540 1800 540 100 3");
        Assert.True(CameraY > 129);
        Game.Do("wait 1");
        Assert.Equal(129f, CameraY);   // springs back to the top line's end
        Assert.True(Game.Line(43).gameObject.activeSelf && Game.Line(44).gameObject.activeSelf);
        Game.Do("drag 540 1800 540 600 30");
        Assert.True(CameraY > 129.5f);   // a slow drag past the edge moves the camera, one spring-back at a time
        Game.Do("wait 1");
        Assert.Equal(129f, CameraY);
        Game.NoExceptions();
    }

    [Fact]
    public void SubscriberHoldsAVipX2BuffAndSwipeSpeedsEveryVisibleLineEachWithATouchEffect()
    {
        Game.LaunchTestArchive();
        Game.Agree();
        Game.Do("wait 60");
        Game.Subscribe();
        Game.Do(Game.Ready(1000));
        Game.Do("wait 10");
        Assert.Equal(new[] { "VIP x2" }, Game.Buffs());
        Assert.Equal((2, false), (Game.Line(40).sellScale, Game.Active("Canvas/eventUI/eventBtnAds")));
        int[] visible = Enumerable.Range(1, 40).Where(id => Game.Line(id).gameObject.activeSelf).ToArray();
        float[] before = visible.Select(id => Game.Line(id).beltIn.velocity).ToArray();
        for (int i = 0; i <= 5; i++)
        {
            Player.SetMouse(new Vector2(300 + 100 * i, 1440), true);   // over line 40
            Player.Frame();
        }
        // There is one touch effect for each shown line. Every shown belt runs more than 1 faster
        // than it did before.
        Assert.Equal(visible.Length, Player.Roots().Count(r => r.name == "touchEffect(Clone)"));
        Assert.All(visible.Zip(before), p => Assert.True(Game.Line(p.First).beltIn.velocity < p.Second - 1));
        Assert.Equal(Game.Line(30).speed, Game.Line(30).beltIn.velocity);
        Player.SetMouse(new Vector2(800, 1440), false);
        Game.Do("wait 1.2");
        Assert.Empty(Player.Roots().Where(r => r.name == "touchEffect(Clone)"));
        // 1.2 seconds after release, the effects are gone and every belt is back to its earlier
        // velocity.
        Assert.Equal(before, visible.Select(id => Game.Line(id).beltIn.velocity));
        Game.NoExceptions();
    }
}
