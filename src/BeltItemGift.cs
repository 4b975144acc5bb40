/*
 * Sells at the mysterious-gift price scale from Config and then despawns from the belt pool;
 * powVelocity sets a purely horizontal speed.
 */
using UnityEngine;

public class BeltItemGift : BeltItemBase
{

    void Start()
    {
    }

    public override void powVelocity(float v)
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(v, 0);
    }

    public override void sell()
    {
        engine.sellItem(Config.mysteriousGift_priceScale);
        BeltScroll.getInst().beltPool.Despawn(transform);
    }
}
