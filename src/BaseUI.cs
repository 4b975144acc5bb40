/*
 * Base for full-screen panels: while a panel is enabled it hides the guide and subscription UI and
 * blocks game control, and it restores all three when the panel is disabled or destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class BaseUI : MonoBehaviour {

	public virtual void OnEnable() {
		StartCoroutine (delayEnable ());
	}

	/// <summary>
	/// Waits for two end-of-frame yields before hiding. Each block in this class skips its work
	/// when the UI manager instance is not available.
	/// </summary>
	IEnumerator delayEnable(){
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (GameUIMgr.getInst ()) {
			GameUIMgr.getInst ().guide.showHide (false);
			GameUIMgr.getInst().subscriptionUI.showHide (false);
			GameMgr.getInst ().canControl = false;
		}
	}

	public virtual void OnDisable() {
		if (GameUIMgr.getInst ()) {
			GameUIMgr.getInst().guide.showHide (true);
			GameUIMgr.getInst().subscriptionUI.showHide (true);
			GameMgr.getInst().canControl = true;
		}
	}

	public virtual void OnDestroy() {
		if (GameUIMgr.getInst ()) {
			GameUIMgr.getInst().guide.showHide (true);
			GameUIMgr.getInst().subscriptionUI.showHide (true);
			GameMgr.getInst().canControl = true;
		}
	}
}
