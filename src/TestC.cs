using CommonWorkFlow;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TestC : TestB
{

	public TestC() 
	{
		
	}

    void Start()
    {
		debugPrintB();
    }

	/// <summary>
	/// Replaces the base debugPrint so this class prints testC.
	/// </summary>
	public override void debugPrint()
	{
		print("testC");
	}
   

	// Update is called once per frame
	void Update()
	{
		
	}
}
