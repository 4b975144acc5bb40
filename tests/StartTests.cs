/*
 * Checks the first-run path: the boot scene fading in and loading the tables, the first sale from
 * swiping an item along line one, and earnings on lines that are inactive. Tests step the Player
 * frame by frame or through Game.Do commands, then read gold, line counters and UI text.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void LaunchFadesInTheLoadingImageLoadsTheTablesAndOpensTheGame()
    {
        Scenes.Start(Game.Options());
        Image image = Game.Find("LoadingCanvas/Image").GetComponent<Image>();
        float last = -1;
        // On every boot frame the loading image's alpha must not drop, and it must reach 1 by the
        // time the scene changes.
        while (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.Boot)
        {
            Assert.True(image.color.a >= last);
            last = image.color.a;
            Player.Frame();
        }
        Assert.Equal(1f, last, 2);
        Player.Run(5f);
        Assert.Equal("game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(200, GameDataMgr.getInst().levelData.allData.Count);
        Assert.Equal("1", Game.Text("Canvas/topPanel/lvTxt"));
        Assert.Equal("$0", Game.Text("Canvas/topPanel/goldTxt"));
        Assert.True(Game.Line(1).isUnlock());
        Assert.Equal("20/Min", Game.Text("BeltScroll/line(Clone)/engineUI/upBtns/productivityUI/outTxt"));
        Game.NoExceptions();
    }

    [Fact]
    public void SwipedItemIsSoldAtTheEndOfLineOneForItsPrice()
    {
        Game.Launch();
        Game.Agree();
        // Swipes along line one once a second, up to 20 times, until gold is no longer zero; the
        // sale must be exactly 100.
        for (int i = 0; i < 20 && GameMgr.getInst().gold == 0; i++)
        {
            Game.Do("drag 300 580 800 580 10");
            Game.Do("wait 1");
        }
        Assert.Equal("100", GameMgr.getInst().gold.ToString());
        Assert.Equal("+$100", Game.Text("BeltScroll/line(Clone)/engineUI/flyGold(Clone)"));
        Game.Do("wait 0.2");
        Assert.Equal("$100", Game.Text("Canvas/topPanel/goldTxt"));
        Game.NoExceptions();
    }

    [Fact]
    public void LinesProduceAtTheirProductivityAndHiddenLinesKeepEarning()
    {
        Game.LaunchTestArchive();
        Engine top = Game.Line(40);
        Engine hidden = Game.Line(20);
        Assert.Equal(44, top.productivity);
        Assert.False(hidden.gameObject.activeSelf);
        int[] sold = Enumerable.Range(1, 40).Select(id => Game.Line(id).sellCount).ToArray();
        BigInteger before = GameMgr.getInst().gold;
        Game.Do("wait 60");
        Assert.InRange(top.sellCount - sold[39], 30, 44);
        BigInteger shownSales = 0;
        for (int id = 1; id <= 40; id++)
        {
            Engine e = Game.Line(id);
            shownSales += e.sellPrice * (e.sellCount - sold[id - 1]);
        }
        Assert.False(hidden.gameObject.activeSelf);
        Assert.True(GameMgr.getInst().gold - before > shownSales);
        Assert.StartsWith("+$", top.GetComponentsInChildren<FlyGold>().First().GetComponent<Text>().text);
        Game.NoExceptions();
    }
}
