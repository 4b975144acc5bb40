/*
 * Gear that only spins, at velocity / radius converted to degrees per second, with no extra state.
 */
using UnityEngine;

public class GearYing : Mechanism {
	private float angular;
	public 	float radius = 0.74f;

	void Awake() {

	}

	public override void Drive() {
		angular = (velocity / radius) * Mathf.Rad2Deg;
		this.transform.Rotate (Vector3.forward, angular * Time.deltaTime, Space.Self);
	}
}
