using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The stand-in's run time as the game's own components rest on it: tweens and time.</summary>
public class RuntimeTests
{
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
}
