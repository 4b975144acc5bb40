using UnityEngine;

/// <summary>
/// Screen classes from the portrait screen's height to width ratio: up to about 3:2 is a pad,
/// beyond 1.9 (18:9 and taller) is 2k, and between them is a phone.
/// </summary>
public class DeviceUtil {
	private const float referenceRatio = 16f / 9f;
	private const float padMaxRatio = 1.55f;
	private const float tallMinRatio = 1.9f;

	private static DeviceUtil inst;
	public static DeviceUtil getInst()
	{
		if (inst == null)
		{
			inst = new DeviceUtil();
		}
		return inst;
	}

	public ScreenType curScreenType
	{
		get
		{
			float ratio = getRatio();
			if (ratio < padMaxRatio)
			{
				return ScreenType.Screen_Pad;
			}
			if (ratio > tallMinRatio)
			{
				return ScreenType.Screen_2k;
			}
			return ScreenType.Screen_Phone;
		}
	}

	/// <summary>
	/// Scale of the lines against a 9:16 screen: 1 there, above 1 on wider screens (4/3 on a 3:4
	/// pad), below 1 on taller ones.
	/// </summary>
	public float getScreenScale()
	{
		return referenceRatio / getRatio();
	}

	private float getRatio()
	{
		if (Screen.width <= 0 || Screen.height <= 0)
		{
			return referenceRatio;
		}
		return Screen.height / (float)Screen.width;
	}
}
