/*
 * Belt part whose changeState switches between two animations, each restarted from its start.
 */
using UnityEngine;

public class Huosai : Mechanism {
	private Animator ani;

	void Awake () {
		ani = GetComponent<Animator> ();
	}

	public override void changeState(int state) {
		if (state == 1) {
			ani.Play ("huosai_1", 0, 0);
		} else {
			ani.Play ("huosai", 0, 0);
		}
	}

}
