/*
 * Animates a floating "+$" price label. fly sets the label to a fixed x, 50 above its Awake
 * position, and pops its scale from 1.65 to 2.5. It then raises the label 70 units over delayTime
 * and calls the given action 0.4 seconds after the rise ends. The rise and the delay ignore time
 * scale; the scale pop does not.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class FlyGold : MonoBehaviour
{
    public float delayTime = 0.6f;
    private float toPos;
    private Text txt;
    private RectTransform rectTransform;
    private Vector2 oriPos;
    private float topY = 100;
    private float distance = 70;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        txt = transform.GetComponent<Text>();
        // Captured once, so repeated flies always start from the same base height rather than from
        // where the last one ended.
        oriPos = rectTransform.anchoredPosition;
    }

    public void fly(string priceStr,Action action,int num,int colorType = 0)
    {
        rectTransform.anchoredPosition = new Vector2(642, oriPos.y + 50);
        txt.text = "+$" + priceStr;
        if (colorType == 0)
        {
            txt.color = new Color(1, 1, 1);
        }
        else
        {
            txt.color = new Color(1, 0.28f, 0.28f);
        }

        // toPos is tweened and written back to y each update, leaving x alone. With oriPos.y 0,
        // the label starts at 50 and ends at 120.
        toPos = rectTransform.anchoredPosition.y;
        topY = toPos + distance;

        transform.localScale = Vector2.one * 1.65f;
        transform.DOScale(2.5f, 0.28f).SetEase(Ease.OutBack);
        DOTween.To(() =>
        {
            return toPos;
        }, (x) =>
        {
            toPos = x;
        }, topY, delayTime).OnUpdate(() =>
        {
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, toPos);
        }).SetEase(Ease.OutCubic).SetUpdate(true).OnComplete(() =>
        {
            DOTween.Sequence().AppendInterval(0.4f).AppendCallback(() =>
            {
                action();
            }).SetUpdate(true);
        });

    }
}
