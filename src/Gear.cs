/*
 * Belt gear that spins from its velocity and shows its Gear_speed child while in state 1.
 */
using UnityEngine;

public class Gear : Mechanism {
	private float angular;
	public 	float radius = 0.74f;
	private Transform speedSp;

	void Awake () {
		speedSp = this.transform.Find ("Gear_speed");
		speedSp.gameObject.SetActive (false);
	}

	public override void Drive() {
		// v / radius gives radians per second, e.g. 0.74 / 0.74 = 1 rad, about 57.3° per second.
		angular = (velocity / radius) * Mathf.Rad2Deg;
		this.transform.Rotate (Vector3.forward, angular * Time.deltaTime, Space.Self);
	}

	public override void changeState(int state) {
		if (state == 1) {
			speedSp.gameObject.SetActive (true);
		} else {
			speedSp.gameObject.SetActive (false);
		}
	}

}
