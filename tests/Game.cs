using System;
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

    public static string Do(string command) { return Commands.Run(command); }
    public static GameObject Find(string path) { return Commands.Find(path); }
    public static string Text(string path) { return Find(path).GetComponent<Text>().text; }
    public static bool Active(string path) { GameObject go = Find(path); return go != null && go.activeInHierarchy; }
    public static void Agree() { Assert.Equal("clicked Canvas/secretUI/startUI/askbg/agreeBtn", Do("click Canvas/secretUI/startUI/askbg/agreeBtn")); }
    /// <summary>Changes the archive saved under o.Data through BinarySaver (time away, an older game), a new one if none.</summary>
    public static void EditArchive(Options o, Action<Archive> edit)
    {
        string file = Path.Combine(o.Data, "AAAA");
        BinarySaver saver = new BinarySaver();
        Archive a = File.Exists(file) ? saver.DeserializeObject(file) : new Archive { loginNum = 1, secretAgree = true, lastOffLineTime = DateTime.Now.Ticks, preLoginDay = DateTime.Now.ToString("yyyyMMdd") };
        edit(a);
        Directory.CreateDirectory(o.Data);
        saver.SerializeObject(a, file);
    }
    public static void NoExceptions() { Assert.Empty(Player.Exceptions.Select(e => e.ToString())); }
}
