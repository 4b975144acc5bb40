/*
 * Registers itself in Awake as the static instance that getInst returns.
 */
using UnityEngine;

public class GameTool : MonoBehaviour {
    private static GameTool inst;
    public static GameTool getInst()
    {
        return inst;
    }
    void Awake()
    {
        inst = this;
    }
}
