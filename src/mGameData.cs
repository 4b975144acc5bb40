using UnityEngine;



#region enum

/// <summary>
/// The belt events. none, unknow and _default all mean "no event". The five events are 1 to 5,
/// matching the prefabs buff1 to buff5 and the icons bouns_01 to bouns_05. ads is the ads x2 boost.
/// </summary>
public enum gameEventType
{
	none = 0,
	unknow = 0,
	_default = 0,
	virusAccelerate = 1,
	productivityAccelerate = 2,
	mysteriousGift = 3,
	superAccelerate = 4,
	mysteriousStatue = 5,
	ads = 6
}

public enum BeltUpType
{
	earn,
	productivity,
	beltSpeed
}

public enum beltPosType
{
	beltOne,
	beltTwo
}

public enum TipType
{
	virusAccelerate,
	productivityAccelerate,
	mysteriousGift,
	superAccelerate,
	eventStatueTip,
	offLineTip,
	lvUpTip
}

public enum soundType
{
	buttonClick
}

public enum ScreenType
{
	Screen_Phone,
	Screen_Pad,
	Screen_2k
}

/// <summary>
/// Values of EngineInfo.state: normal is created but locked, unlock is unlocked.
/// </summary>
public static class BeltState
{
	public const int normal = 0;
	public const int unlock = 2;
}

/// <summary>
/// Ad places. ADS_Addition_Exp is the free-exp video's place, 1000, the place whose video
/// GameMgr.canAdsUpLevel offers the button for.
/// </summary>
public static class SetType
{
	public const int ADS_Addition_Exp = 1000;
}

#endregion
/// <summary>
/// Empty plain class; it holds no data.
/// </summary>
public class mGameData
{

}
