/*
 * Stores the state name given to play and replays it whenever the object is enabled again, so a
 * reactivated Animator resumes that state.
 */
using UnityEngine;

public class ControlAnimation : MonoBehaviour
{
    private Animator ani;
    private string aniName = string.Empty;
    void Awake()
    {
        ani = GetComponent<Animator>();
    }

    public void play(string aniName)
    {
        this.aniName = aniName;
        ani.Play(aniName);
    }

    void OnEnable()
    {
        if (aniName != string.Empty)
        {
            ani.Play(aniName);
        }
    }
}
