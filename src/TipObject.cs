/*
 * On Awake this remembers its anchored position, so reset can move it back there and reactivate it
 * for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipObject : MonoBehaviour
{
    Vector2 oriPos;
    RectTransform rectTransform;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        oriPos = rectTransform.anchoredPosition;
    }

    public void reset()
    {
        rectTransform.anchoredPosition = oriPos;
        gameObject.SetActive(true);
    }
}
