using System.Collections.Generic;
using System.IO;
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
        Assert.Null(saver.DeserializeObject(path));
    }
}
