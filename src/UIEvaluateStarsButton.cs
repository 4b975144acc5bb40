/*
 * Holds the inspector-assigned parts of one rating star: its rect, highlight mask and button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEvaluateStarsButton : MonoBehaviour
{
    public RectTransform m_Rect;
    public GameObject m_StarsMask;
    public Button m_StarsButton;
}
