/*
 * Runs one production line. init loads the line's info from GameMgr and builds its UI. When the
 * line is unlocked, init also names the input and output item prefabs, creates their pools and
 * calls runStart. runStart starts both belts, reapplies the earn, speed and productivity levels
 * and the current scales, and starts the UI refresh loop. MaterialMachine checks canCreateItem
 * before spawning, and the create methods put Mechanism objects onto beltIn or beltOut. sellItem
 * turns a sale into gold and a FlyGold popup taken from a small pool.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Runtime.InteropServices;
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Timers;

public class Engine : MonoBehaviour {
	[HideInInspector]
	public int id;

	public BeltEngine beltOut;
	public BeltEngine beltIn;
	public EngineUI engineUI;

	private EngineInfo info;

	[HideInInspector]
	public BigInteger sellPrice = 10;
	/// <summary>
	/// Integer multiplier on every sale; setSellScale truncates its float argument, so 1.9 becomes
	/// 1.
	/// </summary>
	public int sellScale = 1;
	[HideInInspector]
	public int productivity = 1;
	/// <summary>
	/// 0 means no boost; updateMechanism only pushes the level's productivity to the input belt
	/// while this is 0.
	/// </summary>
	private float productivityScale = 0f;

	[HideInInspector]
	public float speed;
	private float speedScale = 0f;

	[HideInInspector]
	public int maxNumItem = 22;

	[HideInInspector]
	public string itemOutName = null;
	[HideInInspector]
	public string itemInName = null;

	private int _sellCount = 0;
	public int sellCount {
		// The count reaching 1 calls BeltScroll.hideByLoaded; the same count leaving 0 is what
		// ends isLoading.
		set {
			_sellCount = value;
			if (_sellCount == 1) {
				BeltScroll.getInst().hideByLoaded(this);
			}
		}

		get {
			return _sellCount;
		}
	}

	private Animator ani;
	private string aniName;
	private Transform engineTR;
	private BigInteger sellgold;
	private Transform black;
	private int openLv = 1;

	private void Awake() {
		
	}

	// Use this for initialization
	void Start () {

	}

	void OnEnable() {
		// Skipped before init because runStart needs info for the belt level and id checks.
		if (info != null) {
			runStart ();
		}
	}

	public bool isLoading() {
		if (info != null && sellCount == 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Order matters: info is fetched before initUI, and the item names are set before the pools
	/// are created and runStart begins spawning. Locked lines only get their UI and the make
	/// animation.
	/// </summary>
	public void init(int id, int openLv) {
		this.id = id;

		this.openLv = openLv;
		this.info = GameMgr.getInst().getEngineInfo (id);

		this.engineUI.initUI (this.info, this.openLv, this);

		if (this.info != null && this.info.state == BeltState.unlock) {

			// Input is variant 1 and output variant 2 of this id, e.g. id 3 gives emoji3_1 and
			// emoji3_2.
			itemInName = "emoji" + id + "_" + 1;
			itemOutName = "emoji" + id + "_" + 2;

			// Each unlocked line overwrites this, so it ends as the id of the last unlocked line
			// initialised.
			GameMgr.getInst ().maxUnlockEngineID = this.info.id;
			GameUIMgr.getInst ().subscriptionUI.setSubscriptionBtn ();

			BeltScroll.getInst().createPoolPrefab (itemInName, id, false);
			BeltScroll.getInst().createPoolPrefab (itemOutName, id, true);

			runStart ();
		}

		// Keeps a repeated init from instantiating a second animation object.
		if (ani == null) {
			createMakeAni ();
		}
	}

	public void runStart() {
		beltIn.play ();
		beltOut.play ();

		// Levels are reapplied before the scales so setSpeedScale and setProductivityScale read
		// the current speed and productivity.
		updateMechanism (BeltUpType.earn);
		updateMechanism (BeltUpType.beltSpeed);
		updateMechanism (BeltUpType.productivity);

		setSpeedScale (speedScale, false);
		setProductivityScale (productivityScale);

		StartCoroutine (engineUI.autoUpdate ());
	}

	public int getTotalItemNum() {
		return beltIn.itemMachines.Count + beltOut.itemMachines.Count;
	}

	public bool canCreateItem() {
		if (info == null) {
			return false;
		}

		if (info.state != BeltState.unlock) {
			return false;
		}
		if (!reachedMaxCount ()) {
			if (info.beltLv == 1 && this.info.id == 1) {
				if (this.beltIn.itemMachines.Count <= 0) {
					return true;
				} else {
					return false;
				}
			}
			return true;
		} else {
			return false;
		}
	}

	public bool reachedMaxCount() {
		return getTotalItemNum() > maxNumItem;
	}

	public void updateMechanism(BeltUpType type) {
		// Belt velocities are only changed while no speed scale is set (speedScale 0).
		// setOriVelocity always gets the level speed, so setSpeedScale can later restore it.
		if (type == BeltUpType.beltSpeed) {
			this.speed = GameMgr.getInst ().getBeltSpeed (info.beltLv);
			if (this.speedScale == 0) {
				if (info.beltLv == 1 && this.id == 1) {
					this.beltIn.updateVelocity (0);
				} else {
					this.beltIn.updateVelocity (this.speed);
				}
				this.beltOut.updateVelocity (this.speed);		
			}
			this.beltIn.updateOffset();
			this.beltIn.setOriVelocity (this.speed);
		} else if (type == BeltUpType.productivity) {
			this.productivity = GameMgr.getInst ().getProductivity (info.productivityLv);
			if (this.productivityScale == 0) {
				this.beltIn.updateMaterialSpeed (productivity);
			}
		} else {
			// Any type other than beltSpeed and productivity is treated as earn.
			this.sellPrice = GameMgr.getInst ().getSellPrice (id, info.earnLv);
		}
	}

	public void updateUI() {
		engineUI.updateUI ();
	}

	public void sellItem(int scale = 1) {
		// Gold = sellPrice × scale × sellScale, e.g. 10 × 2 × 3 = 60. The last fly argument is 1
		// when scale × sellScale exceeds 1, else 0, and the callback returns the popup to the
		// pool.
		sellgold = sellPrice * scale * sellScale;
		GameMgr.getInst().addGold(sellgold, true);
		this.sellCount++;
		FlyGold gd = getPoolFlyGold ();
		gd.fly (GameMgr.getInst ().getUnitOnePointString (sellgold), delegate() {
			this.addPoolFlyGold (gd);
		}, this.sellCount, ((scale * sellScale) > 1 ? 1 : 0));
	}

	public void setProductivityScale(float scale) {
		this.productivityScale = scale;
		// Above 1, items per minute become the truncated scale (2.5 gives 2) and the red animation
		// is used; otherwise the level's productivity and the normal animation are restored.
		if (this.productivityScale > 1) {
			this.beltIn.materialMachine.createCountMinute = (int)this.productivityScale;
			this.beltIn.materialMachine.setAnimationIndex (1);
		} else {
			this.beltIn.materialMachine.createCountMinute = this.productivity;
			this.beltIn.materialMachine.setAnimationIndex (0);
		}
	}
		
	public void setSpeedScale(float scale, bool twoBelt = false) {
		this.speedScale = scale;
		// Scaled velocities are negated, e.g. scale 3 sets -3. The output belt changes only when
		// twoBelt is true. Both belts get changeState 1 while scaled and 0 otherwise.
		if (this.speedScale > 1) {
			this.beltIn.updateVelocity (-this.speedScale);
			if (twoBelt) {
				this.beltOut.updateVelocity (-this.speedScale);
			}
			this.beltIn.setOriVelocity (-this.speedScale);
			this.beltIn.changeState(1);
			this.beltOut.changeState(1);
		} else {
			if (info.beltLv == 1 && this.id == 1) {
				this.beltIn.updateVelocity (0);
				if (twoBelt) {
					this.beltOut.updateVelocity (speed);
				}
				this.beltIn.setOriVelocity (0);
				this.beltIn.changeState(0);
				this.beltOut.changeState(0);
			} else {
				this.beltIn.updateVelocity (this.speed);
				if (twoBelt) {
					this.beltOut.updateVelocity (this.speed);
				}
				this.beltIn.setOriVelocity (this.speed);
				this.beltIn.changeState(0);
				this.beltOut.changeState(0);
			}
		}
	}

	public void setSellScale(float scale) {
		this.sellScale = (int)scale;
	}

	public void createFlyGold(string priceStr) {
		// Shows a popup with preformatted text and counts it as a sale, but adds no gold.
		this.sellCount++;
		FlyGold gd = getPoolFlyGold ();
		gd.fly (priceStr, delegate() {
			this.addPoolFlyGold(gd);
		}, this.sellCount, 0);
	}

	public bool isUnlock(){
		if (info != null && info.state == BeltState.unlock) {
			return true;
		} else {
			return false;
		}
	}

	public EngineInfo getInfo() {
		return info;
	}

	private void createMakeAni() {
		// Ids cycle through four animation prefabs: id 5 gives (4 % 4) + 1 = 1, and id 4 gives 4.
		int idIndex = (id - 1) % 4 + 1;
		this.aniName = "makeMachine_" + idIndex;
		Transform tr = Resources.Load<Transform>("Prefabs/Animation/" + aniName);
		Transform tr2 = Instantiate<Transform> (tr);
		tr2.SetParent (this.beltIn.transform, false);

		ani = tr2.GetComponent<Animator> ();
	}

	public void playMakeAni() {
		// Restarts layer 0's default state from time 0; ani exists only after init.
		ani.Play(0, 0, 0);
	}

	/// <summary>
	/// Reuses the oldest pooled popup first; a new one is instantiated under engineUI only when the
	/// pool is empty.
	/// </summary>
	private List<FlyGold> poolFlyGold = new List<FlyGold> ();
	public FlyGold getPoolFlyGold() {
		if (poolFlyGold.Count > 0) {
			FlyGold gd = poolFlyGold [0];
			poolFlyGold.RemoveAt (0);
			return gd;
		} else {
			Transform tr = Instantiate<Transform> (BeltScroll.getInst().flyGoldTr);
			tr.SetParent (this.engineUI.transform, false);
			return tr.GetComponent<FlyGold> ();
		}
	}

	public void addPoolFlyGold(FlyGold gd) {
		// Parked at x 10000 rather than deactivated before going back to the pool.
		gd.transform.position = new Vector3 (10000, 0, 0);
		poolFlyGold.Add (gd);
	}

	//创建喷射出来的物件，放到传送带上
	public Mechanism createInItemToBeltIn(Vector2 pos) {
		// Takes an item from the BeltScroll pool for this name, positions it in world space and
		// hands it to the input belt.
		Mechanism sm = BeltScroll.getInst ().getPoolMechanism(itemInName, this.transform);

		sm.transform.position = pos;
		sm.transform.eulerAngles = new Vector3 (0, 0, 0);
		sm.setEngine (this);
		this.beltIn.addItemMechanism (sm);

		return sm;
	}

	//创建喷射出来的物件，放到传送带上
	public Mechanism createOutItemToBeltIn(Vector2 pos) {
		Mechanism sm = BeltScroll.getInst ().getPoolMechanism(itemOutName, this.transform);
		sm.transform.position = pos;
		sm.transform.eulerAngles = new Vector3 (0, 0, 0);

		sm.setEngine (this);
		this.beltIn.addItemMechanism (sm);

		return sm;
	}

	public Mechanism createOutItemToBeltOut(Vector2 pos) {
		Mechanism sm = BeltScroll.getInst ().getPoolMechanism(itemOutName, this.transform);

		sm.transform.position = pos;
		sm.transform.eulerAngles = new Vector3 (0, 0, 0);

		sm.setEngine (this);
		this.beltOut.addItemMechanism (sm);

		return sm;
	}

	public Mechanism createSpecialItemBeltIn(Vector2 pos) {
		// Returns null when BeltScroll has no special item; otherwise reparents it under this
		// engine when the current parent's name differs.
		Transform tr = BeltScroll.getInst().getSpecialItem();
		if (tr != null) {
			Mechanism sm = tr.GetComponent<Mechanism> ();
			if (sm.transform.parent.name != this.transform.name) {
				sm.transform.SetParent (this.transform);
			}
			sm.transform.position = pos;
			sm.transform.eulerAngles = new Vector3 (0, 0, 0);

			sm.setEngine (this);
			this.beltIn.addItemMechanism (sm);

			return sm;
		} else {
			return null;
		}
	}
}
