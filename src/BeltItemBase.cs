/*
 * Moves an item across two belt segments using its Rigidbody2D. setEngine resets the item for
 * reuse and starts checkOut, which polls every 0.12 s. On the first segment, passing x 1.22 moves
 * the item to the engine's output belt; on the second, passing x 3.07 stops and sells it. Touching
 * a layer-8 object marks the item as resting, copies that object's velocity and sets the body
 * speed, and the poll and setVelocity keep re-applying that speed while it rests. Subclasses
 * provide sell and may replace checkOut.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeltItemBase : Mechanism
{
    private Vector2 dir = Vector2.one;
    [HideInInspector]
    public gameEventType eventType;
    private float velocityOffsetXY = 2f;

    void Awake()
    {
        thisRigidbody2D = GetComponent<Rigidbody2D>();
        // Direction of the second segment: (1, 0.44) normalized is about (0.915, 0.403).
        dir = new Vector2(1, 0.44f).normalized;
    }

    public override void setEngine(Engine eg)
    {
        engine = eg;
        postype = beltPosType.beltOne;
        velocity = 0;
        isStay = false;
        thisRigidbody2D.simulated = true;
        isRun = true;
        play();
    }

    public override void pause()
    {
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    public override void stop()
    {
        isRun = false;
        postype = beltPosType.beltOne;
        velocity = 0;
        isStay = false;
        thisRigidbody2D.velocity = Vector2.zero;
        thisRigidbody2D.simulated = false;
        StopAllCoroutines();
    }

    public override void play()
    {
        // After stop, play does nothing, so a stopped item only restarts through setEngine.
        if (!isRun)
        {
            return;
        }
        StartCoroutine(checkOut());
    }

    protected virtual void moveByVelocity(bool zeroMove = false)
    {
        // A zero velocity leaves the body's speed as it is unless zeroMove is set, which
        // setVelocity uses so that a stopped belt also halts resting items.
        if (velocity != 0 || zeroMove)
        {
            if (postype == beltPosType.beltTwo)
            {
                // On the second segment the speed is doubled along the diagonal: velocity -0.5
                // gives about (0.915, 0.403), while the first segment gives (0.5, 0).
                thisRigidbody2D.velocity = dir * -velocityOffsetXY * velocity;
            }
            else
            {
                thisRigidbody2D.velocity = new Vector2(-velocity * 1, 0);
            }
        }
    }

    public override void setVelocity(float v)
    {
        velocity = v;
        if (isStay)
        {
            moveByVelocity(true);
        }
    }

    public virtual IEnumerator checkStay()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
        }
    }

    public virtual IEnumerator checkOut()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.12f);

            if (isStay)
            {
                moveByVelocity(false);
            }

            if (postype == beltPosType.beltOne)
            {
                if (transform.position.x > 1.22f)
                {
                    postype = beltPosType.beltTwo;
                    engine.beltIn.removeMechanism(this);
                    engine.beltOut.addItemMechanism(this);

                }
            }
            else
            {
                if (transform.position.x > 3.07f)
                {
                    //Machine->sell
                    engine.beltOut.removeMechanism(this);
                    stop();
                    sell();
                }
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        if (collisionInfo.gameObject.layer == 8)
        {
            isStay = true;
            // The layer-8 object must carry a Mechanism; the item takes over that mechanism's
            // velocity.
            velocity = collisionInfo.transform.GetComponent<Mechanism>().getVelocity();
            moveByVelocity(false);
        }
    }

    void OnCollisionExit2D(Collision2D collisionInfo)
    {
        if (collisionInfo.gameObject.layer == 8)
        {
            isStay = false;
        }
    }
}
