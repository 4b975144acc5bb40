// The prefabs the game loads, built in code and registered under their Resources paths, as the
// project's prefab files would hold them. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using static Host.Build;

namespace Host
{
    static class Prefabs
    {
        /// <summary>
        /// The emoji loop in Register registers two prefabs for each id from 1 to 40, which makes
        /// 80 paths.
        /// </summary>
        public const int EmojiLines = 40;

        /// <summary>
        /// This maps each Resources path to a builder, so no prefab is built until it is loaded.
        /// Line loads Prefabs/lock and Prefabs/canLock when it runs, so all paths must be
        /// registered before any line is loaded.
        /// </summary>
        public static void Register()
        {
            Player.RegisterAsset("Prefabs/line", Line);
            Player.RegisterAsset("Prefabs/lock", () => { GameObject go = Go("lock", null, true); Txt(go.transform, "Text"); return go; });
            Player.RegisterAsset("Prefabs/canLock", CanLock);
            Player.RegisterAsset("Prefabs/guidePointer", () => { GameObject go = Go("guidePointer"); go.Add<Animator>(); go.Add<ControlAnimation>(); return go; });
            Player.RegisterAsset("Prefabs/touchEffect", () => { GameObject go = Go("touchEffect"); go.Add<ParticleSystem>(); return go; });
            Player.RegisterAsset("Prefabs/UI/buffItem", BuffItemPrefab);
            for (int id = 1; id <= EmojiLines; id++)
            {
                // The loop variable is copied because the lambdas run later. Without the copy,
                // every builder would read the final value, 41, and load emoji41.
                int n = id;
                // The sprite has the same name as the prefab. For id 3, "Prefabs/emoji/emoji3_1"
                // is a BeltItem and "Prefabs/emoji/emoji3_2" is a BeltItemOut, and their sprites
                // are emojiTexGroup/emoji3_1 and emoji3_2.
                Player.RegisterAsset("Prefabs/emoji/emoji" + n + "_1", () => Item<BeltItem>("emoji" + n + "_1", "emoji" + n + "_1"));
                Player.RegisterAsset("Prefabs/emoji/emoji" + n + "_2", () => Item<BeltItemOut>("emoji" + n + "_2", "emoji" + n + "_2"));
            }
            for (int i = 1; i <= 5; i++)
            {
                int n = i;
                // Buff sprites take a "0" prefix, so buff3 uses "bouns_03".
                Player.RegisterAsset("Prefabs/emoji/buff" + n, () => Item<BeltItemEvent>("buff" + n, "bouns_0" + n));
            }
            Player.RegisterAsset("Prefabs/emoji/buff_gift", () => Item<BeltItemGift>("buff_gift", "gift"));
            for (int i = 1; i <= 4; i++)
            {
                int n = i;
                Player.RegisterAsset("Prefabs/Animation/makeMachine_" + n, () => MakeMachine(n));
            }
            Player.RegisterAsset("Prefabs/Animation/game_04", () => { GameObject go = Go("game_04"); go.Add<SpriteRenderer>(); go.Add<Animator>(); return go; });
            Player.RegisterAsset("Prefabs/UI/flyGold", () => { GameObject go = Go("flyGold", null, true); go.Add<Text>(); go.Add<FlyGold>(); return go; });
            Player.RegisterAsset("Prefabs/UI/subscriptionPanel", Panels.Subscription);
            Player.RegisterAsset("Prefabs/UI/setPanel", Panels.Settings);
            Player.RegisterAsset("Prefabs/UI/languagePanel", Panels.Language);
            Player.RegisterAsset("Prefabs/UI/evaluatePanel", Panels.Evaluate);
            Player.RegisterAsset("Prefabs/UI/openNewBeltEffect", Panels.NewBeltEffect);
        }

        /// <summary>
        /// The sprite is loaded from emojiTexGroup under the given name. The T script is added
        /// last, after the renderer and Rigidbody2D it sits beside.
        /// </summary>
        static GameObject Item<T>(string name, string sprite) where T : BeltItemBase
        {
            GameObject go = Go(name);
            go.Add<SpriteRenderer>().sprite = Resources.Load<Sprite>("emojiTexGroup/" + sprite);
            go.Add<Rigidbody2D>();
            go.Add<T>();
            return go;
        }

        static GameObject MakeMachine(int n)
        {
            GameObject go = Go("makeMachine_" + n);
            Animator ani = go.Add<Animator>();
            // The controller holds two empty clips with no curves. They are named makeMachine_n
            // and makeMachine_n + "daiji", for example makeMachine_2 and makeMachine_2daiji.
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "makeMachine_" + n };
            controller.animationClips = new[] { new AnimationClip { name = "makeMachine_" + n }, new AnimationClip { name = "makeMachine_" + n + "daiji" } };
            ani.runtimeAnimatorController = controller;
            go.Add<MyAnimationEvent>();
            return go;
        }

        static Belt Belt(Transform parent, float centerX, float centerY, float width, float height)
        {
            GameObject go = Go("belt", parent);
            // Every belt goes on layer 8.
            go.layer = 8;
            go.Add<SpriteRenderer>();
            BoxCollider2D box = go.Add<BoxCollider2D>();
            // The collider box is given by its centre and size. A centre of -0.975 with width 4.25
            // spans x from -3.1 to 1.15.
            box.offset = new Vector2(centerX, centerY);
            box.size = new Vector2(width, height);
            Belt belt = go.Add<Belt>();
            // The two materials use the same shader and differ only by name.
            belt.nomalMaterial = new Material(Shader.Find("Sprites/Default")) { name = "belt_normal" };
            belt.accelerateMaterial = new Material(Shader.Find("Sprites/Default")) { name = "belt_accelerate" };
            return belt;
        }

        static Gear Gear(Transform parent, float x, float y)
        {
            GameObject go = Go("gear", parent, false, x, y);
            // Each gear has one child, "Gear_speed".
            Go("Gear_speed", go.transform);
            return go.Add<Gear>();
        }

        /// <summary>
        /// One production line: the in belt from the machine to x 1.15, the rising out belt to the
        /// sale point past x 3.07, and the line's UI.
        /// </summary>
        static GameObject Line()
        {
            GameObject root = Go("line");
            Engine engine = root.Add<Engine>();

            // The material machine and the huosai both sit at x -2.6, with the huosai 0.5 higher.
            BeltEngine beltIn = Go("beltIn", root.transform).Add<BeltEngine>();
            GameObject machine = Go("materialMachine", beltIn.transform, false, -2.6f, 0f);
            machine.Add<Animator>();
            beltIn.materialMachine = machine.Add<MaterialMachine>();
            GameObject huosai = Go("huosai", beltIn.transform, false, -2.6f, 0.5f);
            huosai.Add<Animator>();
            GameObject ying = Go("gearYing", beltIn.transform, false, 0.8f, -0.6f);
            // The mechanism order is belt, gear, gearYing, huosai.
            beltIn.mechanisms = new List<Mechanism> { Belt(beltIn.transform, -0.975f, -0.25f, 4.25f, 1f), Gear(beltIn.transform, -2f, -0.6f), ying.Add<GearYing>(), huosai.Add<Huosai>() };
            // Neither belt gets an item machine at build time. Both lists start empty.
            beltIn.itemMachines = new List<Mechanism>();

            BeltEngine beltOut = Go("beltOut", root.transform).Add<BeltEngine>();
            // The out belt's box is centred at 2.25 and is 2.2 wide, so it spans x from 1.15 to
            // 3.35 and meets the in belt's end. Vertically it spans y from -0.8 to 1.4.
            beltOut.mechanisms = new List<Mechanism> { Belt(beltOut.transform, 2.25f, 0.3f, 2.2f, 2.2f), Gear(beltOut.transform, 2.2f, -0.4f) };
            beltOut.itemMachines = new List<Mechanism>();
            engine.beltIn = beltIn;
            engine.beltOut = beltOut;

            GameObject ui = Go("engineUI", root.transform, true);
            EngineUI engineUI = ui.Add<EngineUI>();
            engine.engineUI = engineUI;
            engineUI.upBtnTr = Go("upBtns", ui.transform, true).transform;
            engineUI.earnUI = OneUp(engineUI.upBtnTr, "earnUI");
            engineUI.productivityUI = OneUp(engineUI.upBtnTr, "productivityUI");
            engineUI.beltUI = OneUp(engineUI.upBtnTr, "beltUI");
            engineUI.adsUpBtn = Btn(engineUI.upBtnTr, "adsUpBtn", "Text", "icon");
            // These load the lock prefabs registered in Register, at the moment this line is
            // built.
            engineUI.lockPre = Resources.Load<Transform>("Prefabs/lock");
            engineUI.canLockPre = Resources.Load<Transform>("Prefabs/canLock");
            return root;
        }

        /// <summary>
        /// This builds one upgrade row. The upBtn holds an icon and a price, upBtnMore holds two
        /// price texts, and outTxt and outIcon sit beside them.
        /// </summary>
        static OneUpUI OneUp(Transform parent, string name)
        {
            GameObject go = Go(name, parent, true);
            OneUpUI up = go.Add<OneUpUI>();
            up.upBtn = Btn(go.transform, "upBtn");
            up.upIconImg = Img(up.upBtn.transform, "upIcon");
            up.priceTxt = Txt(up.upBtn.transform, "priceTxt");
            up.upBtnMore = Btn(go.transform, "upBtnMore");
            up.priceMoreTxt = Txt(up.upBtnMore.transform, "priceMoreTxt");
            up.priceMoreNumTxt = Txt(up.upBtnMore.transform, "priceMoreNumTxt");
            up.outTxt = Txt(go.transform, "outTxt");
            up.outIcon = Go("outIcon", go.transform, true).transform;
            return up;
        }

        /// <summary>
        /// BeltUnLockUI gets no fields, so it can only reach its two buttons and two texts by their
        /// child names.
        /// </summary>
        static GameObject CanLock()
        {
            GameObject go = Go("canLock", null, true);
            go.Add<BeltUnLockUI>();
            Btn(go.transform, "adsBtn", "Text", "icon", "adsIcon");
            Btn(go.transform, "moneyBtn", "Text", "icon");
            Txt(go.transform, "unlock1");
            Txt(go.transform, "unlock2");
            return go;
        }

        static GameObject BuffItemPrefab()
        {
            GameObject go = Go("buffItem", null, true);
            Txt(go.transform, "timeTxt");
            Img(go.transform, "bar");
            Img(go.transform, "timeIcon");
            go.Add<BuffItem>();
            return go;
        }
    }
}
