/*
 * Holds fixed timings, scale factors, prices and counts that other game code reads by class name;
 * the class derives from MonoBehaviour but adds no behaviour of its own.
 */
using UnityEngine;

public class Config : MonoBehaviour {
	public const int upLvAwardTime = 2700;

	public const float virusAccelerate_SpeedScale = 5f;
	public const int virusAccelerate_time = 60;

	/// <summary>
	/// Each value is const, so it is compiled into the code that reads it: changing one means a
	/// rebuild, and no Inspector field can override it.
	/// </summary>
	public const float productivityAccelerate_speedScale = 620;
	public const int productivityAccelerate_time = 60;
	public const float productivityAccelerate_priceScale = 3;

	public const int mysteriousGift_priceScale = 6;
	public const int mysteriousGift_time = 60;

	public const float superAccelerate_productScale = 800f;
	public const float superAccelerate_speedScale = 7f;
	public const int superAccelerate_time = 20;
	public const float superAccelerate_priceScale = 4f;

	public const int mysteriousStatue_awardTime = 1100;

	public const int bottomAds_priceScale = 2;

	public const int offlineEarnSecond = 120;

	public const int startSubscriptionLoginNum = 10000;

	public const int startEvaluateTime = 120;
	public const string URL_evaluate = "https://play.google.com/store/apps/details?id=YOUR_APP_ID";
}
