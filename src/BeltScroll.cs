/*
 * Builds a vertical column of belt engines from the level data, one per level row that has an
 * unlock belt ID, and places them `gapH` apart. It then hands the scroll limits and starting
 * offset to the sibling `ScrollMove`. At run time it switches engines on and off around the
 * camera, meters how many are loading at once, and keeps paying gold for unlocked engines that are
 * switched off. It also remembers boost scales so engines unlocked later get them. Other scripts
 * reach it through the static instance set in `Awake` and call it to unlock engines, accelerate
 * belts by touch, and borrow or return pooled mechanisms and special items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class BeltScroll : MonoBehaviour {

    public Transform engineTr;
    public Transform triangleInTr;
    public Transform triangleOutTr;
    public Transform shadowTr;

    /// <summary>
    /// Scroll limits in scaled units, both set in `Start`: the minimum starts at `startY` and is
    /// clamped to zero, and the maximum grows by one `gapH` per engine.
    /// </summary>
    private float dragMinY;
    private float dragMaxY;


    [HideInInspector]
    public int openEngineNum;
    public float gapH;


    [HideInInspector]
    public SpawnPool beltPool;
    [HideInInspector]
    public SpawnPool uiPool;

    /// <summary>
    /// Keyed by the level row's `unlockBeltID`; callers index it directly, so an ID missing from
    /// the level data throws.
    /// </summary>
    private Dictionary<int, Engine> allEngines = new Dictionary<int, Engine>();

    private static BeltScroll inst;

    /// <summary>
    /// When set and no event is pending, `getSpecialItem` hands out a gift item on about half of
    /// its calls.
    /// </summary>
    [HideInInspector]
    public bool havaGiffBuff = false;
    /// <summary>
    /// A pending one-shot event; `getSpecialItem` spawns the matching `buff` item once and resets
    /// this to none.
    /// </summary>
    [HideInInspector]
    public gameEventType curWaitEventType = gameEventType.none;

    [HideInInspector]
    public Transform flyGoldTr;

    /// <summary>
    /// Template transform per mechanism name; the matching list in `poolMechanisms` holds returned
    /// instances that are ready for reuse.
    /// </summary>
    private Dictionary<string, Transform> beltMechanismDic = new Dictionary<string, Transform>();
    private Dictionary<string, List<Mechanism>> poolMechanisms = new Dictionary<string, List<Mechanism>>();
    private List<Mechanism> tmpLst;
    private float screenScale = 1.0f;
    public float startY = -2;
    public float startShadowY = 53.33f;

    /// <summary>
    /// Scratch total, reset on each pass of `hideEngineEarnGold` before it is summed and paid out.
    /// </summary>
    private BigInteger hideEarnGold;

    private int totalMechanicsCount = 0;
    private int engineCount = 0;

    private ScrollMove scrollMove;

    /// <summary>
    /// Load throttle: while `loadFinish` is false, at most `maxLoadingCount` loading engines are
    /// kept active, and `loadNext` switches on the next one as others finish or leave view.
    /// </summary>
    private bool loadFinish = false;
    private int maxLoadingCount = 8;
    private int curLoadingCount = 0;

    /// <summary>
    /// Engine IDs found above and below the camera by `checkInCameraView`; `loadNext` searches
    /// outward from these.
    /// </summary>
    private int cameraViewMaxEngineID = 0;
    private int cameraViewMinEngineID = 999;


    /// <summary>
    /// Last boost values, kept so `unlockEngine` can apply them to engines unlocked after the boost
    /// started.
    /// </summary>
    private float productivityScale = 1;
    private float speedScale = 1;
    private int sellScale = 1;

    /// <summary>
    /// Records whether the current drag accelerated every engine or only `curAccelerEngine`, so the
    /// release undoes the same set.
    /// </summary>
    private bool allAccelerate;
    public Transform touchEffectTr;
    /// <summary>
    /// One touch effect per engine ID while the whole-line acceleration is active; all are
    /// destroyed on release.
    /// </summary>
    private Dictionary<int, Transform> touchEffectDir = new Dictionary<int, Transform>();

    private float touchPosY;
    private bool accelerating;
    private Engine curAccelerEngine;

    void Awake () {
        inst = this;
    }

    void Start() {
        // Scale-up above 1 is only kept on pad screens; every other screen type is capped at 1.
        screenScale = DeviceUtil.getInst().getScreenScale();
        if (screenScale > 1.0f && DeviceUtil.getInst().curScreenType != ScreenType.Screen_Pad) {
            screenScale = 1.0f;
        }
        beltPool = PoolManager.Pools["beltScroll"];
        uiPool = PoolManager.Pools["UI"];
        flyGoldTr = Resources.Load<Transform>("Prefabs/UI/flyGold");
        // Registers `buff1` to `buff5` and `buff_gift` as spawnable pool prefabs so
        // `getSpecialItem` can spawn them by name.
        for (int i = 1; i <= 5; i++) {
            createPoolPrefab("buff" + i);
        }
        createPoolPrefab("buff_gift");

        dragMinY = startY;
        List<LevelInfo> infoDatas = GameDataMgr.getInst().levelData.allData;
        foreach(LevelInfo info in infoDatas) {
            if (info.unlockBeltID > 0) {
                Transform item = Instantiate(engineTr);
                item.SetParent(transform);
                // Engine N sits at `startY + gapH*(N-1)`; with `startY` -2 and `gapH` 4, engine 3
                // lands at y 6.
                item.position = new Vector2(item.position.x, startY + gapH * (info.unlockBeltID - 1));
                dragMaxY += gapH;
                Engine engine = item.GetComponent<Engine>();
                engine.init(info.unlockBeltID, info.level);
                // The first guide step points at engine 1 until the guide index passes 0.
                if (GameMgr.getInst().guideIndex < 1 && info.unlockBeltID == 1) {
                    GameUIMgr.getInst().guide.createGuide(1, item);
                }
                // Counts engines that start in the loading state, so the throttle in `loadNext`
                // starts from the real number.
                if (engine.isLoading()) {
                    curLoadingCount++;
                }
                allEngines.Add(info.unlockBeltID, engine);
            }
        }
        // Both view bounds start at the highest unlocked engine, so the first `loadNext` search
        // spreads out from there.
        cameraViewMaxEngineID = cameraViewMinEngineID = GameMgr.getInst().maxUnlockEngineID;

        updateShadowPos();
        engineCount = allEngines.Count;
        GameUIMgr.getInst().subscriptionUI.setSubscriptionBtn();
        transform.localScale = new Vector3(screenScale, screenScale, 1f);
        // Example: 10 engines with `gapH` 4 give 40, minus 8 is 32, then times `screenScale`; the
        // two gaps keep the top of the scroll from running past the last rows.
        dragMaxY -= gapH * 2;
        dragMinY = dragMinY < 0 ? 0 : dragMinY;
        dragMaxY *= screenScale;

        scrollMove = GetComponent<ScrollMove>();
        int canNum = GameMgr.getInst().getCanUnlockEngineNum();
        // With 4 or more unlockable engines the scroll starts partway up; for example 6 engines
        // with `gapH` 4 and scale 1 give an offset of 4*(6-2.5) = 14.
        if (canNum >= 4) {
            float offset = gapH * (canNum - 2.5f) * screenScale;
            scrollMove.init(dragMinY, dragMaxY, offset);
        } else {
            scrollMove.init(dragMinY, dragMaxY, 0f);
        }
        StartCoroutine(hideEngineEarnGold());
    }
    /// <summary>
    /// Only acts when engine `id-1` is already unlocked, so lines open in order. The engine is
    /// re-initialised with the level, and if it is now unlocked it gets the active boosts and
    /// triggers the check on the next engine. The shadow moves even when the re-init left the
    /// engine locked.
    /// </summary>
    public void unlockEngine(int id, int lv) {

        if (allEngines[id - 1].isUnlock()) {
            allEngines[id].init(id, lv);
            if (allEngines[id].isUnlock()) {
                GameUIMgr.getInst().createNewBeltEffect(id);
                // Only boosts above 1 are copied, and the speed is always set with `twoBelt` true.
                if (productivityScale > 1) {
                    allEngines[id].setProductivityScale(productivityScale);
                }
                if (speedScale > 1) {
                    allEngines[id].setSpeedScale(speedScale, true);
                }
                if (sellScale > 1) {
                    allEngines[id].setSellScale(sellScale);
                }
                GameMgr.getInst().checkNextEngineCanUnlock(id);
            }
            updateShadowPos();
        }
    }
    public void updateEngine(int id) {
        allEngines[id].updateUI();
    }
    public void updateEngine(int id, BeltUpType type) {
        allEngines[id].updateUI();
        allEngines[id].updateMechanism(type);
    }
    public Engine GetEngine(int id) {
        if (allEngines.ContainsKey(id)) {
            return allEngines[id];
        }
        return null;
    }
    /// <summary>
    /// Moves the shadow so that it sits one `gapH` step per unlocked engine above `startShadowY`,
    /// tracking the top of the unlocked lines.
    /// </summary>
    public void updateShadowPos() {
        int unlockNum = GameMgr.getInst().getUnlockEngineNum();
        shadowTr.localPosition = new Vector3(shadowTr.localPosition.x, startShadowY + gapH * (unlockNum - 1), shadowTr.localPosition.z);
    }

    /// <summary>
    /// A pending event always wins and is consumed. Otherwise, with the gift flag set,
    /// `Random.Range(0,100)` yields 0 to 99 and values below 50 spawn a gift. Any other case
    /// returns null.
    /// </summary>
    public Transform getSpecialItem() {
        if (curWaitEventType != gameEventType.none) {
            Transform item = beltPool.Spawn("buff" + (int)curWaitEventType);
            item.GetComponent<BeltItemEvent>().eventType = curWaitEventType;
            curWaitEventType = gameEventType.none;
            return item;
        } else {
            if (havaGiffBuff && Random.Range(0, 100) < 50) {
                return beltPool.Spawn("buff_gift");
            }
        }
        return null;
    }
    /// <summary>
    /// A `deltaX` of zero or less ends the drag: it restores speed on whichever set was
    /// accelerated, clears the grab and destroys the touch effects. A positive `deltaX` first picks
    /// an engine, if none is held yet, and then accelerates it.
    /// </summary>
    public void touchAccelerate(float deltaX, Vector2 touchPos) {
        if (deltaX <= 0) {
            if (allAccelerate) {
                allAccelerate = false;
                foreach (Engine engine in allEngines.Values) {
                    if (engine.isUnlock() && engine.gameObject.activeSelf) {
                        engine.beltIn.accelerateSpeed(false, deltaX);
                    }
                }
            }else if (curAccelerEngine) {
                curAccelerEngine.beltIn.accelerateSpeed(false, deltaX);
            }
            accelerating = false;
            curAccelerEngine = null;
            foreach (Transform item in touchEffectDir.Values) {
                Destroy(item.gameObject);
            }
            touchEffectDir.Clear();
            return;
        }
        if (deltaX > 0 && !accelerating) {
            touchPosY = touchPos.y;
            foreach (Engine engine in allEngines.Values) {
                // The grab band runs from 1.5 below to 1.0 above the engine's y. The first
                // unlocked engine found in dictionary order wins.
                if ((touchPosY > engine.transform.position.y - 1.5f)) {
                    if (touchPosY < engine.transform.position.y + 1.0f) {
                        if (engine.isUnlock()) {
                            accelerating = true;
                            if (GameUIMgr.getInst().guide.isGuiding() && GameMgr.getInst().guideIndex < 1 && engine.id == 1) {
                                PlatformHelper.getInst().GADesignEvent("Guide_Drag");
                                GameUIMgr.getInst().guide.removeGuide();
                            }
                            curAccelerEngine = engine;
                            break;
                        }
                    }
                }
            }
        }
        if (accelerating) {
            allAccelerate = false;
            // With a subscription, every active unlocked engine speeds up. Each effect keeps the
            // touch's vertical offset from the grabbed engine and sits 0.3 left of the touch.
            if (GameMgr.getInst().subscriptionState) {
                allAccelerate = true;
                float activeEngineDeltaY = touchPos.y - curAccelerEngine.transform.position.y;
                foreach (Engine engine in allEngines.Values) {
                    if (engine.isUnlock()) {
                        if (engine.gameObject.activeSelf) {
                            engine.beltIn.accelerateSpeed(true, deltaX);
                            if (!touchEffectDir.ContainsKey(engine.id)) {
                                Transform effectTr = Instantiate(touchEffectTr);
                                effectTr.position = new Vector3(touchPos.x-0.3f, engine.transform.position.y + activeEngineDeltaY, 0);
                                touchEffectDir.Add(engine.id, effectTr);
                            } else {
                                touchEffectDir[engine.id].position = new Vector3(touchPos.x - 0.3f, engine.transform.position.y + activeEngineDeltaY, 0);
                            }
                        }
                    }
                }
            } else {
                curAccelerEngine.beltIn.accelerateSpeed(true, deltaX);
            }
        }
    }
    /// <summary>
    /// An `id` of 0 applies the scale to every unlocked engine; any other `id` targets that engine
    /// only. The value is stored either way for later unlocks.
    /// </summary>
    public void setProductivityScale(float scale, int id = 0) {
        productivityScale = scale;
        if (id == 0) {
            foreach (Engine engine in allEngines.Values) {
                if (engine.isUnlock()) {
                    engine.setProductivityScale(scale);
                }
            }
        } else {
            if (allEngines[id].isUnlock()) {
                allEngines[id].setProductivityScale(scale);
            }
        }
    }

    /// <summary>
    /// Same `id` rule as `setProductivityScale`; `twoBelt` is passed through to the engine.
    /// </summary>
    public void setSpeedScale(float scale, int id = 0, bool twoBelt = false) {
        speedScale = scale;
        if (id == 0) {
            foreach (Engine engine in allEngines.Values) {
                if (engine.isUnlock()) {
                    engine.setSpeedScale(scale, twoBelt);
                }
            }
        } else {
            if (allEngines[id].isUnlock()) {
                allEngines[id].setSpeedScale(scale, twoBelt);
            }
        }
    }

    public void setSellPriceScale(float scale, int id = 0, bool twoBelt = false) {
        // The scale builds on the current value and is truncated to an integer with a floor of 1.
        // Starting from 1, a 2 gives 2 and then a 1.5 gives 3; at 2, a 0.5 gives 1.
        sellScale = (int)(sellScale * scale);
        if (sellScale < 1) {
            sellScale = 1;
        }
        if (id == 0) {
            foreach (Engine engine in allEngines.Values) {
                if (engine.isUnlock()) {
                    engine.setSellScale(sellScale);
                }
            }
        } else {
            if (allEngines[id].isUnlock()) {
                allEngines[id].setSellScale(sellScale);
            }
        }
    }
    /// <summary>
    /// Wraps a prefab from `Prefabs/emoji/` in a pool entry. The prefab is renamed to `pbName` so
    /// `beltPool.Spawn` can find it by that name.
    /// </summary>
    public void createPoolPrefab(string pbName) {
        PrefabPool pp = new PrefabPool(Resources.Load<Transform>("Prefabs/emoji/" + pbName));
        if (!beltPool._perPrefabPoolOptions.Contains(pp)) {
            pp.prefab.name = pbName;
            beltPool._perPrefabPoolOptions.Add(pp);
            beltPool.CreatePrefabPool(beltPool._perPrefabPoolOptions[beltPool._perPrefabPoolOptions.Count - 1]);
        }
    }

    /// <summary>
    /// Registers a mechanism template and an empty reuse list once per name; repeated names are
    /// ignored. IDs up to 40 load the prefab of the same name. Higher IDs share one of two prefabs,
    /// chosen by `outItem`.
    /// </summary>
    public void createPoolPrefab(string pbName, int id, bool outItem) {
        if (!beltMechanismDic.ContainsKey(pbName)) {
            Transform t = null;
            if (id <= 40) {
                t = Resources.Load<Transform>("Prefabs/emoji/" + pbName);
            } else {
                if (outItem) {
                    t = Resources.Load<Transform>("Prefabs/emoji/emoji28_2");
                } else {
                    t = Resources.Load<Transform>("Prefabs/emoji/emoji28_1");
                }
            }
            beltMechanismDic.Add(pbName, t);
            poolMechanisms.Add(pbName, new List<Mechanism>());
        }
    }

    /// <summary>
    /// Requires the name to be registered by `createPoolPrefab` first. A returned instance is
    /// reused oldest first; otherwise a new one is made under `parentTr` and given the next serial
    /// `curCount`.
    /// </summary>
    public Mechanism getPoolMechanism(string name, Transform parentTr) {
        tmpLst = poolMechanisms[name];

        if (tmpLst.Count > 0) {
            Mechanism m = tmpLst[0];
            tmpLst.RemoveAt(0);
            return m;
        } else {
            Transform item = Instantiate(beltMechanismDic[name]);
            item.SetParent(parentTr);
            // The serial number is used by `addPoolMechanism` to park each returned instance at
            // its own spot.
            totalMechanicsCount++;
            Mechanism m = item.GetComponent<Mechanism>();
            m.curCount = totalMechanicsCount;
            return m;
        }
    }

    /// <summary>
    /// Pauses the mechanism and parks it off screen at x 10000 and y `curCount*100` (serial 3 goes
    /// to y 300), so parked instances never overlap. A later reuse keeps that position until the
    /// caller moves it.
    /// </summary>
    public void addPoolMechanism(string itemName, Mechanism mc) {
        poolMechanisms[itemName].Add(mc);
        mc.pause();
        mc.transform.position = new Vector3(10000, mc.curCount * 100, 0);
    }

    public static BeltScroll getInst() {
        return inst;
    }

    /// <summary>
    /// The highest unlocked engine is skipped and never switched off here. Engines within 6 units
    /// of the camera are switched on, and a loading one counts toward the throttle. Engines outside
    /// that range are switched off, except during loading, when those within 9 units stay on.
    /// </summary>
    public void checkInCameraView(float cameraY) {
        foreach (Engine engine in allEngines.Values) {
            if (engine.id == GameMgr.getInst().maxUnlockEngineID) {
                continue;
            }
            if (inCameraView(engine.transform.position.y, cameraY)) {
                if (!engine.gameObject.activeSelf) {
                    if (engine.isLoading()) {
                        curLoadingCount++;
                    }
                    engine.gameObject.SetActive(true);
                }
                // Only engines more than two gaps away from the camera update the view bounds used
                // by `loadNext`.
                if (engine.transform.position.y > cameraY+ gapH * 2) {
                    cameraViewMaxEngineID = engine.id;
                } else if (engine.transform.position.y < cameraY - gapH * 2) {
                    cameraViewMinEngineID = engine.id;
                }
            } else {
                if (engine.gameObject.activeSelf) {
                    // Switching off a loading engine frees a throttle slot, so `loadNext` is asked
                    // to fill it.
                    if (!loadFinish) {
                        if (!inLoadingView(engine.transform.position.y, cameraY)) {
                            engine.gameObject.SetActive(false);
                            if (engine.isLoading()) {
                                curLoadingCount--;
                                loadNext();
                            }
                        }
                    } else {
                        engine.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
    void changeViewID(int id) {

    }
    /// <summary>
    /// Called for an engine that has finished loading. It frees a throttle slot, hides the engine
    /// if it is out of camera range and starts the next load. The highest unlocked engine is left
    /// alone.
    /// </summary>
    public void hideByLoaded(Engine engine) {
        if (engine.id == GameMgr.getInst().maxUnlockEngineID) {
            return;
        }
        curLoadingCount--;
        if (!inCameraView(engine.transform.position.y, scrollMove.mainCameraTr.position.y)) {
            engine.gameObject.SetActive(false);
        }
        loadNext();
    }
    /// <summary>
    /// Strict band of 6 units either side of the camera's y.
    /// </summary>
    bool inCameraView(float enginePosY, float cameraY) {
        if (enginePosY > cameraY - 6 && enginePosY < cameraY + 6) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Wider band of 9 units, so engines just out of view keep loading instead of flickering off.
    /// </summary>
    bool inLoadingView(float enginePosY, float cameraY) {
        if (enginePosY > cameraY - 9 && enginePosY < cameraY + 9) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks outward from just past the view bounds, one step up and one step down per pass, for at
    /// most 42 passes. It switches on the first inactive loading engine it finds.
    /// </summary>
    private void loadNext() {
        if (curLoadingCount < maxLoadingCount) {
            bool findNext = false;
            int tmpMax = cameraViewMaxEngineID + 1;
            int tmpMin = cameraViewMinEngineID - 1;
            bool enableMax = true;
            bool enableMin = true;
            for (int i =0; i< 42;i++) {
                if (enableMax) {
                    if (allEngines.ContainsKey(tmpMax + i)) {
                        Engine engine = allEngines[tmpMax + i];
                        // A direction stops at the first missing ID or at the highest unlocked
                        // engine.
                        if (engine.id < GameMgr.getInst().maxUnlockEngineID) {
                            if (!engine.gameObject.activeSelf && engine.isLoading()) {
                                engine.gameObject.SetActive(true);
                                curLoadingCount++;
                                findNext = true;
                                break;
                            }
                        } else {
                            enableMax = false;
                        }
                    } else {
                        enableMax = false;
                    }
                }
                if (enableMin) {
                    if (allEngines.ContainsKey(tmpMin - i)) {
                        Engine engine = allEngines[tmpMin - i];
                        if (engine.id < GameMgr.getInst().maxUnlockEngineID) {
                            if (!engine.gameObject.activeSelf && engine.isLoading()) {
                                engine.gameObject.SetActive(true);
                                curLoadingCount++;
                                findNext = true;
                                break;
                            }
                        } else {
                            enableMin = false;
                        }
                    } else {
                        enableMin = false;
                    }
                }
                if (!enableMin && !enableMax) {
                    break;
                }
            }
            // A search that finds nothing ends the loading phase; after that `checkInCameraView`
            // switches off-view engines off straight away.
            if (!findNext) {
                loadFinish = true;
            }
        }
    }
    /// <summary>
    /// Every 0.1 to 0.4 seconds this pays for switched-off unlocked engines, other than the highest
    /// one, whose productivity level is at most 30 above their belt level.
    /// </summary>
    IEnumerator hideEngineEarnGold() {
        while (true) {
            yield return new WaitForSeconds(Random.Range(0.1f, 0.4f));
            hideEarnGold = 0;
            foreach (Engine engine in allEngines.Values) {
                if (engine.id == GameMgr.getInst().maxUnlockEngineID) {
                    continue;
                }
                if (engine.isUnlock() && !engine.gameObject.activeSelf && engine.getInfo().productivityLv - engine.getInfo().beltLv <= 30) {
                    // Each engine adds `sellPrice` times productivity scaled by 0.8 to 1.2,
                    // divided by 15 and truncated. Productivity 30 at factor 1.0 gives 2, so a
                    // price of 100 adds 200; products under 15 add nothing.
                    hideEarnGold += engine.sellPrice * (int)(engine.productivity * Random.Range(0.8f, 1.2f) / 15);
                }
            }
            GameMgr.getInst().addGold(hideEarnGold, true);
        }
    }
}
