/*
 * Sells at scale 1 and returns to the pool under the engine's output item name for reuse;
 * powVelocity sets a horizontal speed.
 */
using UnityEngine;

public class BeltItemOut : BeltItemBase {

	// Use this for initialization
	void Start () {
		
	}

    public override void powVelocity(float v)
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(v, 0);
    }

    public override void sell()
    {
        engine.sellItem(1);
        BeltScroll.getInst().addPoolMechanism(engine.itemOutName, this);
    }
}
