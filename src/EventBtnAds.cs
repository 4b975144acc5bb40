/*
 * Offers a rewarded video that creates or extends the ads buff by the minute count set in
 * updateUI, logging appear, click and result analytics events.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventBtnAds : MonoBehaviour {
	public Text timeText;

	private Button eventAdsBtn;


	[HideInInspector]public int times;
	void Awake() {
		eventAdsBtn = GetComponent<Button> ();
		eventAdsBtn.onClick.AddListener (delegate {
			PlatformHelper.getInst().GADesignEvent("x2Buff_"+times+"min_Click");
			if(SDKSupervisorDemo._ins.HasVideoADS(1000)){
				MusicControl.getInst().playSound(soundType.buttonClick);
				SDKSupervisorDemo._ins.ShowADS(2,1000,delegate {
					PlatformHelper.getInst().GADesignEvent("x2Buff_"+times+"min_Ads",2);
					EventBuffInfo info = GameMgr.getInst().getEventBuffByType(gameEventType.ads);
					// A new buff lasts five minutes whatever times is. An existing one is extended
					// by times minutes and its total is reset to the new remaining time, e.g. 120
					// seconds plus 30 minutes gives 1920 of 1920, a full bar.
					if(info == null){
						info = GameMgr.getInst().createBuffByAds(5 * 60);
						info.totalTime = 5 * 60;
						info.times = info.totalTime;
						GameUIMgr.getInst().eventUI.addEventAward(gameEventType.ads,info,false);
					}else{
						info.times += times*60;
						info.totalTime = info.times;
						GameUIMgr.getInst().eventUI.updateBuffItem(info);

						if(times == 30) {
							GameUIMgr.getInst().eventUI.delayShowEventBtnAds(10f,60);
						}
					}	
					gameObject.SetActive(false);
				});
			}else{
				PlatformHelper.getInst().GADesignEvent("x2Buff_"+times+"min_Ads",0);
			}


		});
	}

	public void updateUI(int times) {
		this.times = times;
		timeText.text = "+"+times;
		PlatformHelper.getInst().GADesignEvent("x2Buff_"+times+"min_Appear");
	}
}
