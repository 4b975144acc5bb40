using UnityEngine;
using CommonWorkFlow.SDKManager;

/// <summary>
/// Singleton kept across scene loads: the purchase client and the analytics calls. Design events
/// go to GameAnalytics through SDKSupervisorDemo; the other events go to the Android SDK by name
/// with a JSON argument.
/// </summary>
public class PlatformHelper : MonoBehaviour {
	private const int bannerAdPlace = 0;

	[HideInInspector]
	public Purchaser purchaser;

	private static PlatformHelper inst;
	public static PlatformHelper getInst()
	{
		return inst;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		inst = this;
		purchaser = new Purchaser();
	}

	public void GADesignEvent(string eventName)
	{
		SDKSupervisorDemo.GADesignEvent(eventName);
	}

	public void GADesignEvent(string eventName, float value)
	{
		SDKSupervisorDemo.GADesignEvent(eventName, value);
	}

	/// <summary>
	/// state: 0 offered, 1 clicked, 2 taken after a video, 3 taken without a video.
	/// </summary>
	public void GABuffEvent(gameEventType type, int state)
	{
		deployFunc("GABuffEvent", "{\"type\":" + (int)type + ",\"state\":" + state + "}");
	}

	public void umengLevel(int type, int level)
	{
		deployFunc("umengLevel", "{\"type\":" + type + ",\"level\":" + level + "}");
	}

	public void umengEventByName(string eventName)
	{
		deployFunc("umengEventByName", eventName);
	}

	public void faceBookEvent(string json)
	{
		deployFunc("faceBookEvent", json);
	}

	public void AGEverydayLoginEvent(int day, int level, int maxLine)
	{
		deployFunc("AGEverydayLoginEvent", "{\"day\":" + day + ",\"level\":" + level + ",\"maxLine\":" + maxLine + "}");
	}

	/// <summary>
	/// Requests the banner, unless the player removed ads or subscribed; otherwise removes it.
	/// </summary>
	public void showBanner(bool show)
	{
		if (SDKSupervisorDemo._ins == null)
		{
			return;
		}
		if (show && !(GameMgr.getInst() != null && GameMgr.getInst().hasRemoveAds()))
		{
			SDKSupervisorDemo._ins.ShowADS(0, bannerAdPlace);
		}
		else
		{
			SDKSupervisorDemo._ins.RemoveADS();
		}
	}

	/// <summary>
	/// Runs on pause and on quit: reports the session's play time, drags and line upgrades.
	/// </summary>
	public void applicationQuit()
	{
		if (GameMgr.getInst() == null)
		{
			return;
		}
		GADesignEvent("Session_PlayTime", GameMgr.getInst().playTime);
		GADesignEvent("Session_DragNum", GameMgr.getInst().dragNum);
		GADesignEvent("Session_UpEngineNum", GameMgr.getInst().upEngineNum);
	}

	private void deployFunc(string funcName, string args)
	{
		if (SDKSupervisorDemo._ins == null)
		{
			return;
		}
		AndroidSDKMsgHandler handler = SDKSupervisorDemo._ins.GetComponent<AndroidSDKMsgHandler>();
		if (handler != null)
		{
			handler.DeployFunc(funcName, args);
		}
	}
}
