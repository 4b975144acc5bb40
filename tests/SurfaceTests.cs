/*
 * Exercises smaller parts in isolation: screen fitting, the window stack, pool examples, post
 * effects, animation helpers, utilities and the table readers. Most tests build a throwaway world
 * with Scene, which resets the Player and starts a scene whose objects the callback creates.
 * Prefab registers an asset so Resources.Load returns a named object with one component, which the
 * callback may extend before anything spawns it. Assertions read active flags, child lists, the
 * Player log and camera command buffers.
 */
using System;
using System.Data;
using System.Linq;
using CommonWorkFlow;
using CommonWorkFlow.UIBase;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

public class SurfaceTests
{
    /// <summary>A fresh world holding only the test's own scene.</summary>
    static void Scene(Action build)
    {
        Player.Reset();
        Player.RegisterScene("t", build);
        Player.Start("t");
    }

    /// <summary>
    /// Returns the children in sibling order, inactive ones included, since GetChild ignores the
    /// active state.
    /// </summary>
    static Transform[] Kids(Transform t) { return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray(); }

    static GameObject Prefab<T>(string path) where T : Component
    {
        // The object is named after the last path segment, so spawned copies appear as, for
        // example, spark(Clone).
        Player.RegisterAsset(path, () => { GameObject go = new GameObject(path.Split('/').Last(), typeof(RectTransform)); go.AddComponent<T>(); return go; });
        return (GameObject)Resources.Load(path);
    }

    [Fact]
    public void ScreensFitByTheirShape()
    {
        // width, height: canvas match, top panel width, line scale, background scale
        foreach (float[] s in new[] { new[] { 1080f, 1920, 0.5f, 100, 1, 1 }, new[] { 1536f, 2048, 1, 1080, 4 / 3f, 1 }, new[] { 1080f, 2160, 0.5f, 100, 16 / 18f, 2 / 1.777f } })
        {
            // For example, 1536x2048 matches height (1) with a 1080-wide top bar and a line scale
            // of 4/3, while 1080x2160 matches width (0.5) and scales the background by 2/1.777.
            Host.Options o = Game.Options();
            o.Width = (int)s[0]; o.Height = (int)s[1];
            Game.Launch(o);
            Assert.Equal(s[2], Game.Find("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight);
            RectTransform top = (RectTransform)Game.Find("Canvas/topPanel").transform;
            Assert.Equal(s[3], top.sizeDelta.x);
            // Only the 1080-wide top bar is anchored up to 1; the 100-wide one stops at 0.5.
            Assert.Equal(s[3] == 1080 ? 1f : 0.5f, top.anchorMax.y);
            Assert.Equal(s[4], Game.Find("BeltScroll").transform.localScale.x, 3);
            Assert.Equal(s[5], Game.Find("bg").transform.localScale.x, 3);
            Game.NoExceptions();
        }
    }

    [Fact]
    public void WindowsStackHideAndComeBack()
    {
        // PanelManager supplies the UI parent and WindowSwitch keeps the window stack; both are
        // reached through their static instance.
        Scene(() => { GameObject ui = new GameObject("UIRoot", typeof(RectTransform)); ui.AddComponent<PanelManager>(); ui.AddComponent<WindowSwitch>(); });
        Prefab<Image>("UI/win");
        WindowSwitch ws = WindowSwitch.instance;
        Transform root = PanelManager.instance.UITransform;
        BaseView a = ws.OpenWindow<BaseView>("A", "UI/win");
        Assert.Equal(root, a.transform.parent);
        Assert.NotNull(a.GetComponent<Image>());
        // A default open hides the window beneath it.
        BaseView build = ws.OpenWindow<BaseView>("BuildFuncPanel", "UI/win");
        Assert.False(a.gameObject.activeSelf);
        // Open_NotDisable leaves the previous window visible.
        BaseView c = ws.OpenWindow<BaseView>("C", "UI/win", OpenPanelType.Open_NotDisable);
        Assert.True(build.gameObject.activeSelf && c.gameObject.activeSelf);
        BaseView d = ws.OpenWindow<BaseView>("D", "UI/win", OpenPanelType.Open_Single);
        Assert.False(c.gameObject.activeSelf);
        // Closing D reactivates BuildFuncPanel but leaves C hidden; the second close reaches A.
        ws.CloseCurrentWindow();
        Assert.True(build.gameObject.activeSelf);
        Assert.False(d.gameObject.activeSelf || c.gameObject.activeSelf);
        ws.CloseCurrentWindow();
        Assert.True(a.gameObject.activeSelf);

        // Reopening an existing name returns the cached view without loading the path, even a
        // missing one, and moves it to the last child of root.
        Assert.Same(c, ws.OpenWindow<BaseView>("C", "UI/missing"));
        Assert.Equal("C", root.GetChild(root.childCount - 1).name);
        // With isdestory the close destroys E. Unity destroys at the end of the frame, hence the
        // Frame before the null check.
        BaseView e = ws.OpenWindow<BaseView>("E", "UI/win", OpenPanelType.Open_Single_WithFunction, isdestory: true);
        // Open_Single_WithFunction keeps C visible under E.
        Assert.True(c.gameObject.activeSelf);
        ws.CloseCurrentWindow();
        Player.Frame();
        Assert.True(e == null && root.Find("E") == null);
        Assert.True(a.gameObject.activeSelf);

        ws.OpenWindow<BaseView>("C", "UI/win");
        ws.OpenWindow<BaseView>("D", "UI/win");
        // CloseSomePanel hides C and D but leaves A visible.
        ws.CloseSomePanel();
        Assert.True(a.gameObject.activeSelf);
        Assert.False(c.gameObject.activeSelf || d.gameObject.activeSelf);
        // PerOpenWindow creates F inactive and does not hide A.
        ws.PerOpenWindow<BaseView>("F", "UI/win");
        Assert.False(root.Find("F").gameObject.activeSelf);
        Assert.True(a.gameObject.activeSelf);
        ws.OpenWindow<BaseView>("D", "UI/win");
        // CloseAllWindow hides every window, A included.
        ws.CloseAllWindow();
        Assert.False(a.gameObject.activeSelf || d.gameObject.activeSelf);
        Game.NoExceptions();
    }

    [Fact]
    public void PoolExamplesSpawnAndDespawnOnTheirIntervals()
    {
        Scene(() =>
        {
            // spark and music carry OnSpawnedExample so their spawns and despawns reach the log;
            // beep does not.
            ParticleSystem spark = Prefab<ParticleSystem>("fx/spark").GetComponent<ParticleSystem>();
            spark.gameObject.AddComponent<OnSpawnedExample>();
            Prefab<AudioSource>("fx/beep");
            GameObject music = Prefab<AudioSource>("fx/music");
            music.AddComponent<OnSpawnedExample>();
            music.GetComponent<AudioSource>().playOnAwake = true;
            ReallySimpleParticleSpawner simple = new GameObject("spawner").AddComponent<ReallySimpleParticleSpawner>();
            GameObject pools = new GameObject("Particles");
            pools.AddComponent<SpawnPool>();
            ParticleWaitTest wait = pools.AddComponent<ParticleWaitTest>();
            // The simple spawner and ParticleWaitTest share the Particles pool and the same spark
            // prefab, so the counts below add both.
            wait.particlesPoolName = simple.poolName = "Particles";
            wait.particleSystemPrefab = simple.prefab = spark;
            GameObject audio = new GameObject("Audio");
            audio.AddComponent<SpawnPool>();
            ReallySimpleAudioSpawner sounds = audio.AddComponent<ReallySimpleAudioSpawner>();
            // The audio prefabs are loaded as AudioSource components from the assets registered
            // just above.
            sounds.prefab = Resources.Load<AudioSource>("fx/beep");
            sounds.musicPrefab = Resources.Load<AudioSource>("fx/music");
            new GameObject("shapes").AddComponent<OnCreatedDelegateExample>();
        });
        Player.Run(3f);
        Transform particles = PoolManager.Pools["Particles"].transform;
        // the spawner at 0, 1 and 2 s, the waiting example at 0.25 s
        Assert.Equal(4, Kids(particles).Count(t => t.gameObject.activeSelf));
        Assert.Contains("OnSpawnedExample | OnSpawned running for 'spark(Clone)' in pool 'Particles'.", Player.Log);
        Assert.Contains("OnSpawnedExample | OnDespawned unning for 'music(Clone)' in pool 'Audio'.", Player.Log);
        Player.Run(3.5f);
        // the waiting example's second spark goes back 2 s after 3.25 s and is taken again at 5.5 s: 11 spawns, 10 sparks
        Assert.Contains("OnSpawnedExample | OnDespawned unning for 'spark(Clone)' in pool 'Particles'.", Player.Log);
        Assert.Equal(10, Kids(particles).Length);
        Transform[] audio = Kids(PoolManager.Pools["Audio"].transform);
        Assert.Equal(4, audio.Count(t => t.name == "beep(Clone)"));
        // the stopped clip stays spawned, so the third play takes a new one
        Assert.Equal(new[] { false, true }, audio.Where(t => t.name == "music(Clone)").Select(t => t.GetComponent<AudioSource>().isPlaying));

        // The delegate has not run before any Shapes pool exists; creating that pool makes it run
        // before the next line.
        Assert.DoesNotContain(Player.Log, l => l.Contains("RunMe"));
        new GameObject("Shapes").AddComponent<SpawnPool>();
        Assert.Contains("OnCreatedDelegateExample RunMe ran for pool Shapes", Player.Log);
        Game.NoExceptions();
    }

    [Fact]
    public void DofBlursOnEnableAndEffectsNeedASupportedShader()
    {
        Camera cam = null;
        Scene(() =>
        {
            GameObject model = new GameObject("model");
            new GameObject("body").AddComponent<SkinnedMeshRenderer>().transform.SetParent(model.transform);
            new GameObject("head").AddComponent<SkinnedMeshRenderer>().transform.SetParent(model.transform);
            cam = new GameObject("Main Camera").AddComponent<Camera>();
            // The depth-of-field effect targets a model with two skinned renderers. While enabled
            // it turns them off and draws them through a camera command buffer.
            cam.gameObject.AddComponent<FastDOFPostEffect>().target = model.transform;
            cam.gameObject.AddComponent<BloomEffect>().shader = Shader.Find("Hidden/Bloom");
            cam.gameObject.AddComponent<RadialBlurEffect2>().shader = Shader.Find("Hidden/RadialBlur");
        });
        FastDOFPostEffect dof = cam.GetComponent<FastDOFPostEffect>();
        // The buffer holds four blur blits and ends with one draw per renderer, in child order.
        var buffer = Assert.Single(cam.GetCommandBuffers(CameraEvent.AfterForwardAlpha));
        Assert.Equal(4, buffer.commands.Count(c => c.StartsWith("Blit") && c.EndsWith("Hidden/SeparableBlur")));
        Assert.Equal(new[] { "DrawRenderer body", "DrawRenderer head" }, buffer.commands.Skip(buffer.commands.Count - 2));
        Assert.All(dof.target.GetComponentsInChildren<SkinnedMeshRenderer>(), r => Assert.False(r.enabled));
        // Disabling turns the renderers back on, empties the buffer and detaches it; re-enabling
        // attaches a new buffer rather than the old one.
        dof.enabled = false;
        Assert.All(dof.target.GetComponentsInChildren<SkinnedMeshRenderer>(), r => Assert.True(r.enabled));
        Assert.Empty(buffer.commands);
        Assert.Empty(cam.GetCommandBuffers(CameraEvent.AfterForwardAlpha));
        dof.enabled = true;
        Assert.NotSame(buffer, Assert.Single(cam.GetCommandBuffers(CameraEvent.AfterForwardAlpha)));

        // Shader support is checked when _Material is read. RadialBlur is marked unsupported after
        // setup and still yields null, while Bloom gets a DontSave material.
        Player.UnsupportedShaders.Add("Hidden/RadialBlur");
        Material bloom = cam.GetComponent<BloomEffect>()._Material;
        Assert.Equal("Hidden/Bloom", bloom.shader.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        Assert.Null(cam.GetComponent<RadialBlurEffect2>()._Material);
        Game.NoExceptions();
    }

    [Fact]
    public void MachineEventReplaysIdleAndPointerReplaysOnEnable()
    {
        Game.Launch();
        GameObject machine = Game.Find("BeltScroll/line(Clone)/beltIn/makeMachine_1(Clone)");
        Animator ani = machine.GetComponent<Animator>();
        // addAniEvent adds one event to the first clip. Playing makeMachine_1 for 0.1 s leaves the
        // animator in makeMachine_1daiji.
        machine.GetComponent<MyAnimationEvent>().addAniEvent();
        Assert.Single(ani.runtimeAnimatorController.animationClips[0].events);
        ani.Play("makeMachine_1");
        Game.Do("wait 0.1");
        Assert.Equal("makeMachine_1daiji", ani.currentState);

        Game.Agree();
        // Turning the ControlAnimation object off and on replays point exactly once, as playCount
        // shows.
        Animator pointer = GameObject.FindObjectOfType<ControlAnimation>().GetComponent<Animator>();
        int plays = pointer.playCount;
        pointer.gameObject.SetActive(false);
        pointer.gameObject.SetActive(true);
        Assert.Equal("point", pointer.currentState);
        Assert.Equal(plays + 1, pointer.playCount);
        Game.NoExceptions();
    }

    [Fact]
    public void HelpersPrintFollowAndTime()
    {
        Camera cam = null;
        ScrollRect scroll = null;
        Scene(() =>
        {
            new GameObject("testC").AddComponent<TestC>();
            cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            GameObject list = new GameObject("list", typeof(RectTransform));
            scroll = list.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)new GameObject("content", typeof(RectTransform)).transform;
            scroll.content.SetParent(list.transform);
            list.AddComponent<DropCameraScroll>();
        });
        // One frame is enough for TestC to log its own name, and nothing else is logged.
        Player.Frame();
        Assert.Equal("testC", Assert.Single(Player.Log));
        // DropCameraScroll moves the camera's y from the content's anchored y on the next frame.
        scroll.content.anchoredPosition = new Vector2(0, 24542 / 2f);
        Player.Frame();
        Assert.Equal(72.75f, cam.transform.position.y, 3);

        // The timer measures from construction. Log writes a warning with the elapsed
        // milliseconds, which are parsed with the invariant culture and must fall between 30 and
        // 5000 after the 30 ms sleep.
        TimerCounter timer = new TimerCounter("load");
        System.Threading.Thread.Sleep(30);
        timer.Log();
        var m = System.Text.RegularExpressions.Regex.Match(Player.Log.Last(), "^Warning: Invoke:load 耗时:([0-9.]+)毫秒$");
        Assert.InRange(double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture), 30, 5000);
        Game.NoExceptions();
    }

    [Fact]
    public void SignatureCheckFailsOnTheStandInDevice()
    {
        // On a freshly reset Player the check returns false and leaves exactly one error line in
        // the log.
        Player.Reset();
        Assert.False(EndGame.ComPare());
        Assert.Equal("Error: GA Off", Assert.Single(Player.Log));
    }

    /// <summary>
    /// Makes one column per space-separated field of the first row, then adds every row split the
    /// same way. No row may have more fields than the first, or Rows.Add throws.
    /// </summary>
    static DataTable Table(params string[] rows)
    {
        DataTable t = new DataTable();
        foreach (string c in rows[0].Split(' ')) t.Columns.Add();
        foreach (string r in rows) t.Rows.Add(r.Split(' '));
        return t;
    }

    [Fact]
    public void TablesImportRowsInOrder()
    {
        LanguageData language = ScriptableObject.CreateInstance<LanguageData>();
        // Rows keep their table order, not id order: 7, then 3.
        language.ReadData(Table("7 zh7 en7 ja ko de fr nl ar ru", "3 zh3 en3 ja ko de fr nl ar ru"));
        Assert.Equal(new[] { 7, 3 }, language.languageAllData.Select(l => l.Id));
        // languageLst starts at the second field, so index 1 is the row's third field; an absent
        // id returns null.
        Assert.Equal("en3", language.getConfigByID(3).languageLst[1]);
        Assert.Null(language.getConfigByID(5));

        LevelData levels = ScriptableObject.CreateInstance<LevelData>();
        // Columns map to level, exp, expUnit and unlockBeltID, so row "2 5 2 0" gives exp 5,
        // expUnit 2 and belt 0.
        levels.ReadData(Table("1 50 0 1", "2 5 2 0"));
        Assert.Equal(new[] { 1, 2 }, levels.allData.Select(i => i.level));
        LevelInfo two = levels.getConfigByLv(2);
        Assert.Equal((5, 2, 0), (two.exp, two.expUnit, two.unlockBeltID));
        Assert.Null(levels.getConfigByLv(3));

        UnitData units = ScriptableObject.CreateInstance<UnitData>();
        // Only the second field is kept, in row order; an index past the end returns string.Empty
        // rather than throwing.
        units.ReadData(Table("0 -", "1 K", "2 M"));
        Assert.Equal(new[] { "-", "K", "M" }, units.unitAllData);
        Assert.Equal("M", units.getConfigByIndex(2));
        Assert.Equal(string.Empty, units.getConfigByIndex(3));
    }
}
