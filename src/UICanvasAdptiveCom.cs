/*
 * On Awake this sets the CanvasScaler's width/height match from DeviceUtil's screen type: 0.5 for
 * phone and 2k screens, 1 for pad. Other screen types, or a missing scaler, leave the scaler
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ugui画面屏幕适配组件
/// </summary>
public class UICanvasAdptiveCom : MonoBehaviour
{

	CanvasScaler scaler;

	void Awake()
	{
		scaler = transform.GetComponent<CanvasScaler>();
		ResetScaler();
	}

	void Start()
	{

	}

	void ResetScaler()
	{
		if (scaler == null)
		{
			return;
		}
		ScreenType cur = DeviceUtil.getInst().curScreenType;
		if (cur == ScreenType.Screen_Phone){
			// For matchWidthOrHeight, 0 matches width, 1 matches height, and 0.5 weighs both
			// equally.
			scaler.matchWidthOrHeight = 0.5f;
		}
		else if (cur == ScreenType.Screen_Pad)
		{
            scaler.matchWidthOrHeight = 1f;
        }
        else if (cur == ScreenType.Screen_2k)
        {
            scaler.matchWidthOrHeight = 0.5f;
        }
	}

	void SetCamera(float value)
	{
        Camera.main.orthographicSize =  value;
    }
}
