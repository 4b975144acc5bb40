/*
 * This drives a two-page dialog. showStart shows the start page and stores a callback, showDataMgr
 * shows the data-management page, and clickBtn maps integer button codes to panel toggles,
 * closing, quitting or wiping saved data. The stored callback runs only for codes 0 and 2, after
 * the dialog is hidden, so showStart must have been called before either code arrives.
 */
using System;
using UnityEngine;

/// <summary>
/// 政策和解除授权界面
/// </summary>
public class SecretUI : BaseUI
{
    public GameObject startUI;
	public GameObject dataMgrUI;

	/// <summary>
	/// showStart sets this and clickBtn codes 0 and 2 invoke it. Opening only through showDataMgr
	/// leaves it unset.
	/// </summary>
	System.Action thisAction;
	
 	void Start()
    {
        
    }

    public void showStart(System.Action action)
    {
        thisAction = action;
        startUI.SetActive(true);
        dataMgrUI.SetActive(false);
        // This resets the start page to its first panel, so reopening it does not show the second
        // prompt left visible by code 1.
        startUI.transform.Find("askbg").gameObject.SetActive(true);
        startUI.transform.Find("reAskbg").gameObject.SetActive(false);
    }

	public void showDataMgr()
	{
        startUI.SetActive(false);
        dataMgrUI.SetActive(true);
        // This resets the data page to its button panel, hiding the collectMsg panel that code 5
        // may have left visible.
        dataMgrUI.transform.Find("btnbg").gameObject.SetActive(true);
        dataMgrUI.transform.Find("collectMsg").gameObject.SetActive(false);
    }

    public void clickBtn(int btnType)
    {
		if (btnType == 0)
		{
            close();
            thisAction();
        }
        else if (btnType == 1)
        {
            startUI.transform.Find("askbg").gameObject.SetActive(false);
            startUI.transform.Find("reAskbg").gameObject.SetActive(true);
        }
        else if (btnType == 8)
        {
			// Code 8 flips msg1 and msg2 to opposite states, based on msg1's current visibility.
			bool active = startUI.transform.Find("askbg/msg1").gameObject.activeSelf;
            startUI.transform.Find("askbg/msg1").gameObject.SetActive(!active);
            startUI.transform.Find("askbg/msg2").gameObject.SetActive(active);
        }
        else if (btnType == 2)
        {
            close();
            thisAction();
        }
        else if (btnType == 3)
        {
            Application.Quit();
        }
        else if (btnType == 4)
        {
            // Code 4 deletes every saved PlayerPrefs key before quitting.
            PlayerPrefs.DeleteAll();
            Application.Quit();
        }
        else if (btnType == 5)
        {
            dataMgrUI.transform.Find("btnbg").gameObject.SetActive(false);
            dataMgrUI.transform.Find("collectMsg").gameObject.SetActive(true);
        }
        else if (btnType == 6)
        {
            Application.Quit();
        }
        else if (btnType == 7 || btnType == 9)
        {
			close();
		}
	}

	void close()
	{
		// The dialog only hides, so the same object can be shown again by the next showStart or
		// showDataMgr call.
		gameObject.SetActive(false);
    }
}
