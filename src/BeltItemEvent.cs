/*
 * Sells at scale 1 and, when its event type is not _default, shows that event's bar before being
 * despawned from the belt pool. powVelocity sets a purely horizontal body speed.
 */
using UnityEngine;

public class BeltItemEvent : BeltItemBase
{

    void Start()
    {
    }

    public override void powVelocity(float v)
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(v, 0);
    }

    public override void startEvent()
    {
        if (eventType != gameEventType._default)
        {
            GameUIMgr.getInst().eventUI.showEventBar(eventType);
        }
    }

    public override void sell()
    {
        engine.sellItem(1);
        startEvent();
        BeltScroll.getInst().beltPool.Despawn(transform);
    }
}
