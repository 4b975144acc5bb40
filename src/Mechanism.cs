/*
 * Base class for belt and machine parts. It holds a velocity, a run flag and the owning Engine,
 * and exposes virtual hooks that subclasses such as Gear, Huosai and MaterialMachine override as
 * needed; the hooks left unoverridden do nothing.
 */
using UnityEngine;

[System.Serializable]
public class Mechanism : MonoBehaviour {
	protected beltPosType postype;

	protected Rigidbody2D thisRigidbody2D;
	protected float velocity;
	protected Engine engine;
	protected float accelerateNum = 1;
	protected bool isRun = false;
	protected bool isStay = false;
	[HideInInspector]
	public int engineId;
	[HideInInspector]
	public int curCount = 0;

	public virtual void Drive() {
	}

	public virtual void stop() {
		isRun = false;
	}

	public virtual void pause() {
		isRun = false;
	}

	public virtual void play() {
		isRun = true;
	}

	public void getEngine() {
		// Assumes the Engine sits on the grandparent transform; items created by Engine get it
		// through setEngine instead.
		engine = this.transform.parent.parent.GetComponent<Engine> ();
		engineId = engine.id;
	}

	public virtual void setEngine(Engine eg) {
		engine = eg;
	}

	public virtual void accelerateSpeed(float num) {
	}

	public virtual void changeState(int state) {
	}
		
	public virtual void powVelocity(float v) {
	}

	public virtual void setVelocity(float v) {
		this.velocity = v;
	}

	public virtual float getVelocity() {
		return this.velocity;
	}

	public virtual void setOffset() {}

	public virtual void startEvent() {
		
	}

	public virtual void sell() {
	}
}
