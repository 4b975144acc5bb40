/*
 * On Screen_2k devices, this multiplies the object's local scale once at start by (height / width)
 * / 1.777.
 */
using UnityEngine;

/// <summary>
/// 背景适配缩放
/// </summary>
public class BgScaleAdp : MonoBehaviour
{
    void Start()
    {
        if (DeviceUtil.getInst().curScreenType == ScreenType.Screen_2k)
        {
			float scale = Screen.height / (float)Screen.width/1.777f;
			transform.localScale *= scale;
		}
	}
}
