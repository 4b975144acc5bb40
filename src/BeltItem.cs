/*
 * An incoming item that, once past x -0.2, hands off to an output item. The engine first offers a
 * special item and otherwise an ordinary one, placed at the same spot slightly higher. The new
 * item takes this item's belt speed and its current horizontal physics speed. This item then
 * leaves the input belt, returns to the pool, and stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeltItem : BeltItemBase {

    void Start()
    {
    }

    public override IEnumerator checkOut()
    {
        while (true)
        {

            yield return new WaitForSeconds(0.1f);

            if (isStay)
            {
                moveByVelocity(false);
            }

            if (transform.position.x > -0.2f)
            {
                Mechanism missionItem = null;
                missionItem = engine.createSpecialItemBeltIn(new Vector2(transform.position.x, transform.position.y + 0.05f));

                if (missionItem == null)
                {
                    missionItem = engine.createOutItemToBeltIn(new Vector2(transform.position.x, transform.position.y + 0.05f));
                }

                missionItem.setVelocity(velocity);
                missionItem.powVelocity(thisRigidbody2D.velocity.x);

                engine.beltIn.removeMechanism(this);
                engine.playMakeAni();
                BeltScroll.getInst().addPoolMechanism(engine.itemInName, this);
                // stop ends every coroutine, including this loop, so the hand-off happens only
                // once.
                stop();
            }
        }
    }
}
