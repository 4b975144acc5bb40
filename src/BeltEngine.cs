/*
 * Runs one production line. mechanisms holds the fixed belt parts, which are driven each frame;
 * itemMachines holds the items currently on the line and changes as items arrive and leave. play
 * must be called before Update does anything, and it also starts the material machine and every
 * listed item. updateVelocity pushes one speed to both lists. accelerateSpeed subtracts a delta
 * from a remembered base speed and, on release, tweens back to that base over one second. Forward
 * speeds are negative, so a larger delta makes the line faster.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class BeltEngine : MonoBehaviour
{
    public List<Mechanism> mechanisms;
    public MaterialMachine materialMachine;
    [HideInInspector]
    public List<Mechanism> itemMachines;
    private int mechanismLen;
    private int itemMechanismLen;
    private bool isRun;
    public float velocity = -0.5f;
    private float oriVelocity;
    private Tweener accelerateTweener;
    private bool isAccelerate;

    void Start()
    {
       
    }

    public void play()
    {
        isRun = true;

        if (materialMachine)
        {
            materialMachine.play();
        }

        itemMechanismLen = itemMachines.Count;
        for (int i = itemMechanismLen - 1; i >= 0; i--)
        {
            itemMachines[i].play();
        }

        
    }

    void Update()
    {
        if (!isRun)
        {
            return;
        }

        mechanismLen = mechanisms.Count;
        for (int i = mechanismLen - 1; i >= 0; i--)
        {
            mechanisms[i].Drive();
        }
    }

    public void updateVelocity(float v)
    {
        velocity = v;

        // Iterating from the end keeps the loop valid even if a call removes the current element
        // from its list.
        itemMechanismLen = itemMachines.Count;
        for (int i = itemMechanismLen - 1; i >= 0; i--)
        {
            itemMachines[i].setVelocity(velocity);
        }

        mechanismLen = mechanisms.Count;
        for (int i = mechanismLen - 1; i >= 0; i--)
        {
            mechanisms[i].setVelocity(velocity);
        }
    }

    public void updateOffset()
    {
        mechanismLen = mechanisms.Count;
        for (int i = mechanismLen - 1; i >= 0; i--)
        {
            mechanisms[i].setOffset();
        }
    }

    public void changeState(int state)
    {
        mechanismLen = mechanisms.Count;
        for (int i = mechanismLen - 1; i >= 0; i--)
        {
            mechanisms[i].changeState(state);
        }
    }

    public void updateMaterialSpeed(int speed)
    {
        materialMachine.createCountMinute = speed;
    }

    public void addItemMechanism(Mechanism mc)
    {
        itemMachines.Add(mc);
    }

    public void addItemMechanism(Mechanism mc,float v)
    {
        // The item's body speed is set through powVelocity before it joins itemMachines.
        mc.powVelocity(v);
        itemMachines.Add(mc);
    }

    public void removeMechanism(Mechanism mc)
    {
        itemMachines.Remove(mc);
    }

    public void accelerateSpeed(bool accelerate, float deltaX)
    {
        if (accelerate)
        {
            // Killing with complete set to true runs the running tween's OnComplete, which
            // restores oriVelocity before the new speed is applied.
            if (accelerateTweener != null)
            {
                accelerateTweener.Kill(true);
            }
            // The base is captured only on the first call after a release, so repeated calls do
            // not compound. With base -0.5 and deltaX 0.3, every call sets -0.8.
            if (!isAccelerate)
            {
                isAccelerate = true;
                oriVelocity = velocity;
            }
            velocity = oriVelocity - deltaX;
            updateVelocity(velocity);
        }
        else
        {
            isAccelerate = false;
            float curVelocity = velocity;
            // The tween animates a local copy from the current speed to oriVelocity over 1 second
            // and pushes each step to every item and mechanism; the velocity field itself jumps to
            // the base at once.
            accelerateTweener = DOTween.To(() => { return curVelocity; },(x)=>
            {
                curVelocity = x;
            }, oriVelocity, 1f).OnUpdate(()=>
            {
                updateVelocity(curVelocity);
            }).OnComplete(()=>
            {
                updateVelocity(oriVelocity);
            });

            velocity = oriVelocity;

            // A deltaX of -1 on release also makes the material machine create one item.
            if (deltaX == -1)
            {
                materialMachine.createItem();
            }
        }
    }

    public void setOriVelocity(float v)
    {
        // While accelerating, this changes the base used by the next accelerate call as well as by
        // the return tween, because oriVelocity is not captured again.
        oriVelocity = v;
    }
}
