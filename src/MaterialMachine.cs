/*
 * Spawns input items for its Engine on a timer. play starts the createNew coroutine, which waits
 * oneTime seconds (60 / items per minute) and then calls createItem. createItem asks the engine
 * whether an item fits. When the belts are full, it shows an overflow animation once and removes
 * it when the count drops below maxNumItem − 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MaterialMachine : Mechanism {
	public Transform moreItemClone;

	private Animator ani;
	private int aniIndex = 0;
	private int _createCountMinute = 60;
	private float oneTime = 0.2f;
	private string aniName = "materialMachine";

	public int createCountMinute {
		set {
			_createCountMinute = value;
			// E.g. 30 items per minute gives 2 seconds between items.
			this.oneTime = 60.0f / _createCountMinute;
		}

		get {
			return _createCountMinute;
		}
	}

	// Use this for initialization
	void Awake () {
		ani = this.transform.GetComponent<Animator> ();
	}

	// Use this for initialization
	void Start () {
		oneTime = 60.0f / createCountMinute;
		// Needs the Engine on this transform's grandparent.
		getEngine();
	}

	public override void play() {
		isRun = true;
		if (this.gameObject.activeInHierarchy) {
			// Started by name so StopCoroutine("createNew") in setAnimationIndex can end it;
			// nothing starts while the object is inactive.
			StartCoroutine ("createNew");
		}
	}

	IEnumerator createNew() {
		while (true) {
			// oneTime is read on each loop, so a rate change applies from the next wait.
			yield return new WaitForSeconds (oneTime);
			createItem ();
		}
	}

	public void createItem() {
		if (engine.canCreateItem ()) {
			if (isRun) {
				engine.createInItemToBeltIn (new Vector2 (this.transform.position.x, this.transform.position.y - 0.25f));

				ani.Play (aniName, 0, 0);
			}

			// The overflow animation is removed only after the count falls two below the cap.
			if (this.moreItemClone != null && engine.getTotalItemNum () < engine.maxNumItem - 2) {
				Destroy (moreItemClone.gameObject);
			}
		} else if (this.moreItemClone == null && engine.reachedMaxCount ()) {
			Transform stm = Resources.Load<Transform>("Prefabs/Animation/game_04");
			this.moreItemClone = Instantiate<Transform> (stm);
			this.moreItemClone.SetParent (this.transform.parent, true);
			this.moreItemClone.GetComponent<Animator> ().Play (0);

			this.moreItemClone.localPosition = new Vector3 (1.22f, 0.07f, -10);
		}
	}

	public void setAnimationIndex(int index) {
		this.aniIndex = index;
		this.aniName = index == 0 ? "materialMachine" : "materialMachine_red";

		// Restarting makes the new interval apply at once instead of after the wait already in
		// progress.
		if (aniIndex == 1) {
			StopCoroutine ("createNew");
			play ();
		}
	}
}
