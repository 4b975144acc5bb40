// The game's three scenes, built in code as the scene files would hold them: the boot scene with
// the loading screen, "GameMainScreen" with the managers kept across scenes, and "game".
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using CommonWorkFlow.SDKManager;
using static Host.Build;

namespace Host
{
    public class Options
    {
        /// <summary>
        /// By default, saves go to an "idlefactory" folder in the temp directory, the screen is
        /// 1080 by 1920 with Seed 0, both flags are off, and the language is English.
        /// </summary>
        public string Data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "idlefactory");
        public int Width = 1080, Height = 1920, Seed;
        public bool TestArchive, ClearSave;
        public SystemLanguage Language = SystemLanguage.English;
    }

    public static class Scenes
    {
        public const string Boot = "boot";

        /// <summary>A fresh world with the scenes and prefabs registered and the boot scene loaded.</summary>
        public static void Start(Options o)
        {
            // Reset comes first, so a second Start begins from an empty world. Paths, screen and
            // language are set before any scene loads, so scripts see them from their first frame.
            Player.Reset();
            Player.SetPaths(o.Data, FindStreamingAssets());
            Player.SetScreen(o.Width, o.Height);
            Player.SetSystemLanguage(o.Language);
            // The same seed gives the same Random sequence from one run to the next.
            Random.InitState(o.Seed);
            Prefabs.Register();
            Player.RegisterScene(Boot, BootScene);
            // The lambda captures the options, so the archive flags are read each time the scene
            // is built.
            Player.RegisterScene("GameMainScreen", () => MainScene(o));
            Player.RegisterScene("game", GameScene);
            Player.Start(Boot);
        }

        /// <summary>StreamingAssets beside the program or in a folder above it (the repository's).</summary>
        static string FindStreamingAssets()
        {
            string dir = System.AppContext.BaseDirectory;
            while (dir != null && !System.IO.Directory.Exists(System.IO.Path.Combine(dir, "StreamingAssets"))) dir = System.IO.Path.GetDirectoryName(dir);
            return System.IO.Path.Combine(dir ?? ".", "StreamingAssets");
        }

        static void BootScene()
        {
            GameObject canvas = Go("LoadingCanvas", null, true);
            // The CanvasScaler also makes ScreenText list the loading canvas.
            canvas.Add<CanvasScaler>();
            LoadingScene loading = canvas.Add<LoadingScene>();
            loading.mySlider = Go("Slider", canvas.transform, true).Add<Slider>();
            loading.Image = Img(canvas.transform, "Image");
            // The image starts fully transparent, with alpha 0.
            loading.Image.color = new Color(1, 1, 1, 0);
            // The curve rises from 0 at time 0 to 1 at time 3.
            loading.m_LerpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(3, 1));
        }

        static void MainScene(Options o)
        {
            // The archive flags come from --test-archive and --clear-save and are set right after
            // the component is added.
            ArchiveMgr archive = Go("ArchiveMgr").Add<ArchiveMgr>();
            archive.isTest = o.TestArchive;
            archive.clearSave = o.ClearSave;
            Go("GameDataMgr").Add<GameDataMgr>();
            Go("SDKSupervisor").Add<SDKSupervisorDemo>();
            Go("PlatformHelper").Add<PlatformHelper>();
            GameObject music = Go("MusicControl");
            music.Add<AudioSource>();
            music.Add<MusicControl>();
        }

        static void GameScene()
        {
            Go("GameMgr").Add<GameMgr>();
            GameObject controller = Go("GameController");
            controller.Add<AudioSource>();
            controller.Add<WebRequestMonitor>();
            // The ShakeCamera sits on the controller's own object and is wired into its field.
            controller.Add<GameController>().shakeCamera = controller.Add<ShakeCamera>();

            GameObject cam = Go("Main Camera");
            // The tag lets Camera.main find this camera. Both image effects start disabled.
            cam.tag = "MainCamera";
            cam.Add<Camera>();
            cam.Add<BloomEffect>().enabled = false;
            cam.Add<RadialBlurEffect2>().enabled = false;
            Camera touchCamera = Go("TouchCamera").Add<Camera>();
            Go("bg").Add<SpriteRenderer>().gameObject.Add<BgScaleAdp>();

            GameObject pools = Go("PoolManager");
            // The two pools are told apart by poolName, "beltScroll" and "UI".
            Go("beltScroll", pools.transform).Add<SpawnPool>().poolName = "beltScroll";
            Go("UI", pools.transform).Add<SpawnPool>().poolName = "UI";

            GameObject scroll = Go("BeltScroll");
            BeltScroll belts = scroll.Add<BeltScroll>();
            // Each belt line comes from the Prefabs/line builder. gapH is 3.
            belts.engineTr = Resources.Load<Transform>("Prefabs/line");
            belts.shadowTr = Go("shadow", scroll.transform).transform;
            belts.gapH = 3f;
            belts.touchEffectTr = Resources.Load<Transform>("Prefabs/touchEffect");
            // ScrollMove is handed the separate TouchCamera.
            scroll.Add<ScrollMove>().otherCamera = touchCamera;

            GameObject canvas = Go("Canvas", null, true);
            // The CanvasScaler puts this canvas in ScreenText's listing.
            canvas.Add<CanvasScaler>();
            canvas.Add<UICanvasAdptiveCom>();
            GameUIMgr ui = canvas.Add<GameUIMgr>();
            TopPanel(canvas.transform);
            ui.eventUI = EventPanel(canvas.transform);
            ui.guide = Go("guide", canvas.transform, true).Add<Guide>();
            ui.guide.guideTr = Resources.Load<Transform>("Prefabs/guidePointer");
            ui.subscriptionUI = Subscription(canvas.transform);
            ui.commonTipUI = Tip(canvas.transform);
            ui.secretUI = Secret(canvas.transform);
        }

        static void TopPanel(Transform canvas)
        {
            GameObject go = Go("topPanel", canvas, true);
            go.Add<UguiAdp>();
            TopPanelUI top = go.Add<TopPanelUI>();
            top.goldTxt = Txt(go.transform, "goldTxt");
            top.goldUnitTxt = Txt(go.transform, "goldUnitTxt");
            top.lvTxt = Txt(go.transform, "lvTxt");
            top.bar = Img(go.transform, "bar");
            // The button's child names are ones TopPanelUI's code may look up, so they are kept as
            // they are.
            top.upBtn = Btn(go.transform, "upBtn", "saoguang_01", "Text", "Image");
            top.adsUpBtn = Btn(go.transform, "adsUpBtn", "Image", "Text");
            top.setBtn = Btn(go.transform, "setBtn");
        }

        static EventUI EventPanel(Transform canvas)
        {
            GameObject go = Go("eventUI", canvas, true);
            go.Add<UguiAdp>();
            Button eventBtn = Btn(go.transform, "eventBtn", "eventBar", "Image", "buffIcon");
            // eventBar gets an Image added onto the child that Btn made.
            eventBtn.transform.Find("eventBar").gameObject.Add<Image>();
            Button adsBtn = Btn(go.transform, "eventBtnAds", "Text", "timeText", "Text (1)", "timeText (1)", "Image", "Image (1)");
            // The ads button starts hidden. Its timer text is the "timeText" child, not "timeText
            // (1)".
            adsBtn.gameObject.SetActive(false);
            EventBtnAds eventBtnAds = adsBtn.gameObject.Add<EventBtnAds>();
            eventBtnAds.timeText = adsBtn.transform.Find("timeText").GetComponent<Text>();
            EventUI eventUI = go.Add<EventUI>();
            eventUI.eventBtnAds = eventBtnAds;
            eventUI.buffItemTr = Resources.Load<Transform>("Prefabs/UI/buffItem");
            eventUI.eventBuffTrLst = Go("buffList", go.transform, true).transform;
            return eventUI;
        }

        static SubscriptionUI Subscription(Transform canvas)
        {
            GameObject go = Go("subscriptionUI", canvas, true);
            SubscriptionUI sub = go.Add<SubscriptionUI>();
            sub.openBtn = Btn(go.transform, "openBtn", "openBtn_glow").transform;
            sub.openBtn.Find("openBtn_glow").gameObject.Add<ParticleSystem>();
            sub.vipBtn = Btn(go.transform, "vipBtn").transform;
            return sub;
        }

        static CommonTipUI Tip(Transform canvas)
        {
            // The tip starts inactive. CommonTipUI is added last, after the tree it works on is
            // built.
            GameObject go = Go("commonTip", canvas, true).Inactive();
            go.Add<UguiAdp>();
            Transform tip = Go("tip", go.transform, true).transform;
            foreach (string t in new[] { "titleTxt", "msgTxt", "earnTxt", "icon" }) Child(tip, t);
            foreach (string b in new[] { "sureButton", "sureButton2", "sureButtonVIP" })
            {
                Button button = Btn(tip, b, "Text", "earnbg");
                // Each of the three buttons holds an earnTxt text under its earnbg child.
                // sureButton2 alone also gets an Image.
                Txt(button.transform.Find("earnbg"), "earnTxt");
            }
            Img(tip.Find("sureButton2"), "Image");
            return go.Add<CommonTipUI>();
        }

        /// <summary>The consent and data pages, each button wired to clickBtn as the inspector would.</summary>
        static SecretUI Secret(Transform canvas)
        {
            GameObject go = Go("secretUI", canvas, true).Inactive();
            SecretUI secret = go.Add<SecretUI>();
            secret.startUI = Go("startUI", go.transform, true);
            Transform ask = Go("askbg", secret.startUI.transform, true).transform;
            Txt(ask, "msg1", "We collect play data to improve the game.");
            // msg2 starts hidden, and only msg1 shows at first.
            Txt(ask, "msg2", "Tap to read how the data is used.").gameObject.SetActive(false);
            Transform reAsk = Go("reAskbg", secret.startUI.transform, true).transform;
            secret.dataMgrUI = Go("dataMgrUI", go.transform, true);
            Transform btnbg = Go("btnbg", secret.dataMgrUI.transform, true).transform;
            Transform collect = Go("collectMsg", secret.dataMgrUI.transform, true).transform;
            // The btnType numbers run from 0 to 9, one per button. The quitBtn and closeBtn names
            // repeat under different parents, so their Find paths differ only by parent.
            Wire(secret, ask, "agreeBtn", 0);
            Wire(secret, ask, "disagreeBtn", 1);
            Wire(secret, ask, "msgBtn", 8);
            Wire(secret, reAsk, "agreeBtn", 2);
            Wire(secret, reAsk, "quitBtn", 3);
            Wire(secret, btnbg, "collectBtn", 5);
            Wire(secret, btnbg, "deleteBtn", 4);
            Wire(secret, btnbg, "quitBtn", 6);
            Wire(secret, btnbg, "closeBtn", 7);
            Wire(secret, collect, "closeBtn", 9);
            return secret;
        }

        static void Wire(SecretUI secret, Transform parent, string name, int btnType)
        {
            // Each call captures its own btnType, so every button passes its own number to
            // clickBtn.
            Btn(parent, name).onClick.AddListener(() => secret.clickBtn(btnType));
        }
    }
}
