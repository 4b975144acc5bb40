using UnityEngine;

/// <summary>
/// ugui物体适配
/// </summary>
public class UguiAdp : MonoBehaviour
{
	void Awake()
	{
		// On pads the element is centred, stretched vertically and fixed at 1080 units wide.
		if (DeviceUtil.getInst().curScreenType == ScreenType.Screen_Pad)
		{
			RectTransform rect = GetComponent<RectTransform>();
			rect.anchorMin = new Vector2(0.5f, 0);
			rect.anchorMax = new Vector2(0.5f, 1);
			rect.pivot = new Vector2(0.5f, 0.5f);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1080f);
		}
	}
    // Start is called before the first frame update
    void Start()
    {
		
	}


}
