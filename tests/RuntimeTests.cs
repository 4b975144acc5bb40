using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The stand-in's run time as the game's own components rest on it: tweens, coroutines, time.</summary>
public class RuntimeTests
{
    [Fact]
    public void BeltEasesBackToItsOldVelocityOverOneSecond()
    {
        Game.Launch();
        BeltEngine belt = Game.Line(1).beltIn;
        Assert.Equal(0f, belt.velocity);
        belt.accelerateSpeed(true, 2f);
        belt.accelerateSpeed(true, 3f);
        Assert.Equal(-3f, belt.velocity);
        belt.accelerateSpeed(false, 0f);
        Game.Do("wait 0.5");
        Assert.InRange(belt.velocity, -2.9f, -0.1f);
        Game.Do("wait 0.6");
        Assert.Equal(0f, belt.velocity, 3);
        Game.NoExceptions();
    }

    [Fact]
    public void FlyGoldCallsBackAfterItsRiseAndPauseEvenWhenTimeStands()
    {
        Game.Launch();
        FlyGold gold = Object.Instantiate(Resources.Load<Transform>("Prefabs/UI/flyGold")).GetComponent<FlyGold>();
        int calls = 0;
        Time.timeScale = 0;
        gold.fly("1.2K", () => calls++, 1);
        Assert.Equal("+$1.2K", gold.GetComponent<Text>().text);
        Game.Do("wait 0.7");
        Assert.Equal(120f, ((RectTransform)gold.transform).anchoredPosition.y, 1);
        Assert.Equal(0, calls);
        Game.Do("wait 0.4");
        Assert.Equal(1, calls);
        Game.NoExceptions();
    }

    [Fact]
    public void BuffItemCountsDownOnceASecondInMinutesAndSeconds()
    {
        Game.Launch();
        BuffItem item = Object.Instantiate(Resources.Load<Transform>("Prefabs/UI/buffItem")).GetComponent<BuffItem>();
        EventBuffInfo info = new EventBuffInfo { type = gameEventType.virusAccelerate, times = 754, totalTime = 1000 };
        item.init(info);
        Text time = item.transform.Find("timeTxt").GetComponent<Text>();
        Assert.Equal("12:34", time.text);
        Game.Do("wait 1");
        Assert.Equal("12:33", time.text);
        info.times = 62;
        Game.Do("wait 2");
        Assert.Equal("01:00", time.text);
        Assert.Equal(0.06f, item.transform.Find("bar").GetComponent<Image>().fillAmount, 3);
        Game.NoExceptions();
    }
}
