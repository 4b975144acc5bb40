/*
 * This manages the subscription entry button (openBtn) and the once-a-day VIP boost button
 * (vipBtn). Start hides both, applies the saved GameMgr.subscriptionState, and subscribes
 * subscriptionInitFinish to the purchaser's autoRenewingFinish. It also calls
 * subscriptionInitFinish at once if a receipt is already loaded. subscriptionInitFinish and
 * subscriptionSussess route every change through setSubscriptionAward. That method toggles the
 * buttons, calls RemoveADS or restores the banner, and fires GameMgr.subscriptionEvent when told
 * to.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 订阅入口
/// </summary>
public class SubscriptionUI : MonoBehaviour
{
	public Transform openBtn;
	public Transform vipBtn;
	

	/// <summary>
	/// This holds the last panel instantiated. Unity's overloaded null check treats it as null once
	/// that panel is destroyed, which subscriptionPanelActive relies on.
	/// </summary>
	Transform subscriptionPanelClone;
    void Start()
    {
        vipBtn.gameObject.SetActive(false);
		openBtn.gameObject.SetActive(false);
		openBtn.GetComponent<Button>().onClick.AddListener(()=>
		{
            PlatformHelper.getInst().GADesignEvent("Subscribe_PlayerCall");
            MusicControl.getInst().playSound(soundType.buttonClick);
			openSubscriptionUI();
		});
		vipBtn.GetComponent<Button>().onClick.AddListener(() =>
		{
            MusicControl.getInst().playSound(soundType.buttonClick);
            vipBtn.gameObject.SetActive(false);
			// This stores today's date string, so setSubscriptionAward keeps vipBtn hidden for the
			// rest of the day.
			GameMgr.getInst().vipAccelerateTime = GameDataUtils.getCurDayString();
			GameMgr.getInst().addBuffNum(gameEventType.superAccelerate);
			GameUIMgr.getInst().eventUI.setSuperAccelerate(60);
        });
		// The saved state is applied without sendEvent, so listeners are not notified at startup.
		if (GameMgr.getInst().subscriptionState)
		{
            setSubscriptionAward(true);
		}
        else
        {
            setSubscriptionBtn();
        }

        // Subscribing before the receipt check means the handler runs whether the receipt is
        // already loaded or arrives later.
        PlatformHelper.getInst().purchaser.autoRenewingFinish += subscriptionInitFinish;
		if (PlatformHelper.getInst().purchaser.receiptInfor != null)
		{
            subscriptionInitFinish();
		}
    }
	public void subscriptionInitFinish()
	{
		Debug.Log(" sevice subscription init back!!!!!");
		if (PlatformHelper.getInst().purchaser.receiptInfor != null)
		{
			bool state = PlatformHelper.getInst().purchaser.receiptInfor.isAutoRenewing() == UnityEngine.Purchasing.Result.True;
			// Only changes are applied. Auto-renewing with no saved subscription grants it, not
			// renewing with a saved one revokes it, and matching states leave everything
			// untouched.
			if (state && !GameMgr.getInst().subscriptionState)
			{
				setSubscriptionAward(true, true);
			}
			else if (!state && GameMgr.getInst().subscriptionState)
			{
				setSubscriptionAward(false, true);
			}

        }
        else
        {
			// With no receipt at all, a saved subscription is revoked. Without one, nothing
			// happens.
			if (GameMgr.getInst().subscriptionState)
			{
				setSubscriptionAward(false, true);
			}
		}
	}
	public void subscriptionSussess()
	{
		setSubscriptionAward(true, true);
    }

	public bool vipSuperBtnActive()
	{
		return vipBtn.gameObject.activeSelf;
	}

	public void showHide(bool b)
	{
		if (b)
		{
            openBtn.Find("openBtn_glow").GetComponent<ParticleSystem>().Play();
        }
        else
        {
            openBtn.Find("openBtn_glow").GetComponent<ParticleSystem>().Stop();
            openBtn.Find("openBtn_glow").GetComponent<ParticleSystem>().Clear();

        }
	}
	public void openSubscriptionUI()
	{
		
		// Passing false to SetParent keeps the prefab's local layout under this transform rather
		// than its world position.
		subscriptionPanelClone = Instantiate(Resources.Load<Transform>("Prefabs/UI/subscriptionPanel"));
		subscriptionPanelClone.SetParent(transform,false);
	}

	public bool subscriptionPanelActive()
	{
		if (subscriptionPanelClone != null)
		{
			return true;
		}
		return false;
	}

	void setSubscriptionAward(bool state,bool sendEvent=false)
	{
		
		GameMgr.getInst().subscriptionState = state;
		if (state)
		{
			// vipBtn is shown only if the boost was not claimed today. If vipAccelerateTime equals
			// today's string, it stays hidden.
			vipBtn.gameObject.SetActive(GameMgr.getInst().vipAccelerateTime!= GameDataUtils.getCurDayString());
			openBtn.gameObject.SetActive(false);
			SDKSupervisorDemo._ins.RemoveADS();
			// Any open purchase panel is destroyed once the subscription is active.
			if (subscriptionPanelClone!=null)
            {
				Destroy(subscriptionPanelClone.gameObject);
			}
        }
        else
        {
			vipBtn.gameObject.SetActive(false);
            setSubscriptionBtn();
            PlatformHelper.getInst().showBanner(true);
		}

		// The event fires only when sendEvent is true, which happens on receipt changes and
		// successful purchases but not during Start.
		if (GameMgr.getInst().subscriptionEvent!=null && sendEvent)
        {
			GameMgr.getInst().subscriptionEvent();
		}
	}

    public void setSubscriptionBtn()
    {
        // openBtn appears only for non-subscribers whose maxUnlockEngineID is at least 4; a value
        // of 3, for example, keeps it hidden.
        if (!GameMgr.getInst().subscriptionState && GameMgr.getInst().maxUnlockEngineID >= 4)
        {
            openBtn.gameObject.SetActive(true);
        }
        else
        {
            openBtn.gameObject.SetActive(false);
        }
    }

}
