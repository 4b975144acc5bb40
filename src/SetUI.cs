/*
 * Start wires the settings panel's buttons, and each one plays a click sound. They open the
 * privacy dialog, open the language screen (then destroy this panel), open a URL, close the panel,
 * or start the remove-ads purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetUI : BaseUI
{
	void Start()
	{
		transform.Find("secretBtn").GetComponent<Button>().onClick.AddListener(() =>
		{
            GameUIMgr.getInst().openSecret();
            MusicControl.getInst().playSound(soundType.buttonClick);
        });
		transform.Find("languageBtn").GetComponent<Button>().onClick.AddListener(() =>
		{
            GameUIMgr.getInst().openLanguageUI();
            MusicControl.getInst().playSound(soundType.buttonClick);
            // The panel destroys itself once the language screen is opened, so it is not left open
            // behind it.
            Destroy(gameObject);
        });
        transform.Find("dianzhanBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.idlegame");
            MusicControl.getInst().playSound(soundType.buttonClick);
        });
        transform.Find("closeBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
			// Unity defers Destroy until the end of the frame, so the sound call after it still
			// runs.
			Destroy(gameObject);
            MusicControl.getInst().playSound(soundType.buttonClick);
        });
        Button removeAdsBtn = transform.Find("removeAdsBtn").GetComponent<Button>();
        removeAdsBtn.onClick.AddListener(() =>
        {
            MusicControl.getInst().playSound(soundType.buttonClick);
            PlatformHelper.getInst().GADesignEvent("NoADS_Click");
            // This requests product index 1. The callback acts only on state 1: it sets
            // isRemoveAds, disables the button, logs an event with the 2.99 price in its text and
            // calls RemoveADS.
            PlatformHelper.getInst().purchaser.DoIapPurchase(1, (state) =>
            {
                if (state == 1)
                {
                    GameMgr.getInst().isRemoveAds = true;
                    removeAdsBtn.interactable = false;
                    PlatformHelper.getInst().faceBookEvent("{\"type\":purchase,\"price\":" + 2.99f + ",\"status\":" + state + "}");
                    SDKSupervisorDemo._ins.RemoveADS();
				}
			});
        });
        // On open, the button starts disabled if ads were already removed, matching what a
        // successful purchase sets.
        removeAdsBtn.interactable = !GameMgr.getInst().isRemoveAds;
    }
}
