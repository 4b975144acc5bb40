using UnityEngine;
public class TestA : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }
    public virtual void debugPrint()
    {
        Debug.Log("testA");
    }
    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// IMGUI may call this several times per frame.
    /// </summary>
    void OnGUI()
    {
        if(GUI.Button(new Rect(150, 100, 500, 100),"ani1"))
        {
            // Play with layer 0 and normalized time 0 restarts the state from its first frame even
            // if it is already playing; this needs an Animator on the same GameObject.
            GetComponent<Animator>().Play("materialMachine", 0, 0);
        }
        if(GUI.Button(new Rect(150, 300, 500, 100), "ani2"))
        {
            GetComponent<Animator>().Play("materialMachine_red", 0, 0);
        }
    }
}

public class TestB : TestA
{
    // Start is called before the first frame update
    void Start()
    {
    }
    public virtual void debugPrintB()
    {
        debugPrint();
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
