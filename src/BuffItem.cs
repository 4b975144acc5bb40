/*
 * Shows one timed buff as an icon, a fill bar and an mm:ss countdown. init picks the icon from the
 * buff type and starts a one-second countdown. The countdown writes back into the shared info
 * object and asks the event UI to remove the item when time runs out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BuffItem : MonoBehaviour {

	private Text timeTxt;
	private Image bar,icon;
	[HideInInspector]public EventBuffInfo info;
	private int totalTime;
	private int minutes,seconds;
	private string timeStr = string.Empty;
	void Awake() {
		timeTxt = transform.Find ("timeTxt").GetComponent<Text> ();
		timeTxt.text = "00:00";
		bar = transform.Find ("bar").GetComponent<Image> ();
		icon =  transform.Find ("timeIcon").GetComponent<Image>();
	}

	public void init(EventBuffInfo info) {
		this.info = info;
		totalTime = info.totalTime;
		string str = "emoji";
		// Types not listed keep the emoji icon.
		switch (info.type) {
		case gameEventType.mysteriousGift:
			str = "bouns_03";
			break;
		case gameEventType.productivityAccelerate:
			str = "bouns_02";
			break;
		case gameEventType.virusAccelerate:
			str = "bouns_01";
			break;
		case gameEventType.ads:
			str = "pic00";
			break;
		default:
			break;
		}
		loadIcon (str);
		// The fill is remaining time over total time, e.g. 150 of 300 seconds gives 0.5.
		bar.fillAmount = (info.times * 1.0f) / totalTime;
		updateTime ();
		StartCoroutine (downTime());
	}

	public void updateUI() {
		totalTime = info.totalTime;
		// VIP buffs show a full bar and a fixed label, and stopping all coroutines ends the
		// countdown.
		if (info.isVip) {
			bar.fillAmount = 1.0f;
			timeTxt.text = "VIP x2";
			StopAllCoroutines();
		}
	}



	IEnumerator downTime() {
		while (true) {
			yield return new WaitForSeconds (1f);
			// Decrements the passed-in info itself, so any other holder of the same object sees
			// the remaining time.
			info.times--;
			updateTime ();
			bar.fillAmount = (info.times * 1.0f) / totalTime;
			if (info.times <= 0) {
				removeEvent ();
			}
		}
	}

	void updateTime() {
		// 754 seconds displays as 12:34.
		minutes = info.times / 60;
		seconds = info.times % 60;
		if (minutes < 10 && seconds < 10) {
			timeTxt.text = "0" + minutes + ":0" +seconds;
		} else if (minutes<10) {
			timeTxt.text = "0" + minutes + ":" +seconds;
		} else if (seconds < 10) {
			timeTxt.text = minutes + ":0" + seconds;
		} else {
			timeTxt.text = minutes + ":" +  seconds;
		}
	}
	//移除事件物体
	void removeEvent() {
		GameUIMgr.getInst ().eventUI.removeBuffItem (this);
	}

	void loadIcon(string path) {
		icon.sprite =
			Resources.Load ("Icon/" + path, typeof(Sprite)) as Sprite;
	}
}
