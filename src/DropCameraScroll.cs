/*
 * Moves the main camera vertically as a scroll view scrolls, easing the camera's height down along
 * a quadratic of the content's scroll position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class DropCameraScroll : UIBehaviour
{
    UnityEngine.UI.ScrollRect scrollRect;


    float tempMin,tempMax, D_value, MaxTop = 97, NormalTop, D_value_top;
    Camera mainCamera;
    Vector3 _cameraVec = new Vector3(0f, 0f, 0f);
    protected override void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        scrollRect.onValueChanged.AddListener(OnScrolled);
        tempMax = Screen.height;
        tempMin = 24542;
        D_value = tempMin ;
        D_value_top =  MaxTop-NormalTop;
        mainCamera = Camera.main;
    }

    void OnScrolled(Vector2 pos) {
        float ratio = scrollRect.content.anchoredPosition.y / D_value;
        float scaledRatio = D_value_top * ratio;
        // Camera y is D_value_top times (1 minus ratio squared) plus NormalTop. With NormalTop at
        // its default of zero, a content offset of 12271 gives ratio 0.5 and y = 97 − 24.25 =
        // 72.75, while x and z stay zero.
        _cameraVec.y = D_value_top - (scaledRatio * ratio) + NormalTop;
        mainCamera.transform.position = _cameraVec;
    }

}
