/*
 * This subscription panel wires four buttons. Close logs a 0 result and destroys the panel. Buy
 * requests product index 0 and, on state 1, calls SubscriptionUI's subscriptionSussess and
 * destroys the panel. Two buttons open policy URLs. On start it relabels the buy button when the
 * receipt reports an active subscription and calls RemoveADS. When disabled, it asks
 * PlatformHelper to show the banner again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubscriptionPanel : BaseUI
{

	public Button closeBtn;
	public Button buyBtn;
	public Button privacyPolicyBtn;
	public Button termsofuseBtn;
    void Start()
    {
        closeBtn.onClick.AddListener(() =>
        {
			MusicControl.getInst().playSound(soundType.buttonClick);
			// The second argument records which path was taken: 0 here for close, 1 for buy.
			PlatformHelper.getInst().GADesignEvent("Subscribe_Click", 0);
			Destroy(gameObject);
        });
        buyBtn.onClick.AddListener(() =>
        {
            MusicControl.getInst().playSound(soundType.buttonClick);
            PlatformHelper.getInst().GADesignEvent("Subscribe_Click", 1);
            PlatformHelper.getInst().purchaser.DoIapPurchase(0, (state) =>
            {
                if (state == 1)
                {
					// On success, subscriptionSussess turns on the VIP state and fires GameMgr's
					// subscriptionEvent before the panel goes away.
					PlatformHelper.getInst().GADesignEvent("Subscribe_Pay", 1);
					GameUIMgr.getInst().subscriptionUI.subscriptionSussess();
					Destroy(gameObject);
                }
                else
                {
                    PlatformHelper.getInst().GADesignEvent("Subscribe_Pay", 0);

                }
                // This event is logged for every purchase result, successful or not, with the 7.99
                // price and the state code in its text.
                PlatformHelper.getInst().faceBookEvent("{\"type\":purchase,\"price\":" + 7.99f + ",\"status\":" + state + "}");
            });
        });
        privacyPolicyBtn.onClick.AddListener(() =>
        {
            MusicControl.getInst().playSound(soundType.buttonClick);
            Application.OpenURL("https://docs.example/privacy-policy");
        });
        termsofuseBtn.onClick.AddListener(() =>
        {
            MusicControl.getInst().playSound(soundType.buttonClick);
            Application.OpenURL("https://docs.example/terms-of-use");
        });

        // receiptInfor is checked for null first, so isSubscribed is only read once a receipt
        // exists.
        if (PlatformHelper.getInst().purchaser.receiptInfor != null&&PlatformHelper.getInst().purchaser.receiptInfor.isSubscribed()==UnityEngine.Purchasing.Result.True )
        {
			buyBtn.transform.Find("buyText1").GetComponent<Text>().text = "Recover";
			buyBtn.transform.Find("buyText2").GetComponent<Text>().text = "$7.99 per months";
        }

		// This runs every time the panel starts, whatever the purchase state. OnDisable later asks
		// for the banner again.
		SDKSupervisorDemo._ins.RemoveADS();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // The instance is tested before use, so showBanner is only called while PlatformHelper is
        // available.
        if (PlatformHelper.getInst())
        {
            PlatformHelper.getInst().showBanner(true);
        }
    }
}
