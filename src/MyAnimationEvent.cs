/*
 * At runtime, adds an event at 0.05 s to the first clip named makeMachine_1 that calls
 * addAutoEvent. That method, like anifinishEvent, restarts the makeMachine_1daiji state from its
 * beginning on layer 0.
 */
using UnityEngine;

public class MyAnimationEvent : MonoBehaviour
{
    private Animator ani;

    void Awake()
    {
        ani = GetComponent<Animator>();
    }

    public void addAniEvent()
    {
        AnimationClip[] clips = ani.runtimeAnimatorController.animationClips;
        for (int i = 0; i < clips.Length; i++)
        {
            if (string.Equals(clips[i].name, "makeMachine_1"))
            {
                AnimationEvent animationEvent = new AnimationEvent();
                animationEvent.functionName = "addAutoEvent";
                animationEvent.time = 0.05f;
                clips[i].AddEvent(animationEvent);
                break;
            }
        }

        // Rebind makes the Animator pick up the edited clip. Each call to addAniEvent adds one
        // more event to that clip.
        ani.Rebind();
    }

    void anifinishEvent()
    {
        ani.Play("makeMachine_1daiji", 0, 0f);
    }

    void addAutoEvent()
    {
        ani.Play("makeMachine_1daiji", 0, 0f);
    }
}
