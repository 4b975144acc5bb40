/*
 * Shows a pointing-hand tutorial marker. createGuide clones guideTr under the given parent for
 * steps 1 to 5, each with its own offset and animation, and hides it while a tip is open.
 * removeGuide records the step in GameMgr.guideIndex and destroys the marker. clear destroys it
 * without recording. isGuiding reports whether a marker was created and not yet removed or
 * cleared.
 */
using UnityEngine;

public class Guide : MonoBehaviour
{

    public Transform guideTr;
    private bool isGuide = false;
    private int curIndex = 0;
    private Transform guideClone;
    /// <summary>
    /// Stored so showHide can replay the same animation when the marker is shown again.
    /// </summary>
    private string aniName = string.Empty;

    void Start()
    {

    }

    /// <summary>
    /// An index outside 1 to 5 creates nothing, but showHide still runs on any earlier marker.
    /// </summary>
    public void createGuide(int index, Transform parentTR)
    {
        if (index == 1)
        {
            curIndex = 1;
            isGuide = true;
            aniName = "point";
            guideClone = Instantiate(guideTr);
            guideClone.SetParent(parentTR, false);
            guideClone.GetComponent<ControlAnimation>().play("point");
            guideClone.localPosition = new Vector3(-0.9f, -0.42f, 0);
        }
        else if (index == 2)
        {
            isGuide = true;
            curIndex = 2;
            aniName = "point_1";
            guideClone = Instantiate(guideTr);
            guideClone.SetParent(parentTR, false);
            guideClone.GetComponent<ControlAnimation>().play("point_1");
            guideClone.localPosition =  new Vector3(0.59f, 1.12f, 0);
        }
        else if(index == 3)
        {
            isGuide = true;
            curIndex = 3;
            guideClone = Instantiate(guideTr);
            // Steps 3 and 5 parent with worldPositionStays true and then set local position and
            // scale themselves, with much larger numbers than the other steps.
            guideClone.SetParent(parentTR, true);
            aniName = "point_1";
            guideClone.GetComponent<ControlAnimation>().play("point_1");
            guideClone.localPosition = new Vector3(430f, 16f, 0);
            guideClone.localScale = new Vector3(150f, 150, 1);
        }
        else if(index == 4)
        {
            isGuide = true;
            curIndex = 4;
            guideClone = Instantiate(guideTr);
            guideClone.SetParent(parentTR, false);
            aniName = "point_1";
            guideClone.GetComponent<ControlAnimation>().play("point_1");
            guideClone.localPosition = new Vector3(0.89f, -1.97f, 0);
        }
        else if(index == 5)
        {
            isGuide = true;
            curIndex = 5;
            guideClone = Instantiate(guideTr);
            guideClone.SetParent(parentTR, true);
            aniName = "point_1";
            guideClone.GetComponent<ControlAnimation>().play("point_1");
            guideClone.localPosition = new Vector3(40f, -32f, 0);
            guideClone.localScale = new Vector3(120f, 120, 1);
        }
        // The marker starts hidden when a tip is open.
        showHide(!GameUIMgr.getInst().havaTip());
    }

    public void removeGuide()
    {
        isGuide = false;
        if (guideClone!= null)
        {
            // guideIndex becomes the step of this marker. EventUI removes a createGuide(5) marker,
            // which sets guideIndex to 5; its Start then uses the 30-second first wait.
            GameMgr.getInst().guideIndex = curIndex;
            Destroy(guideClone.gameObject);
        }
    }

    public bool isGuiding()
    {
        return isGuide;
    }

    public void clear()
    {
        isGuide = false;
        if (guideClone != null)
        {
            // guideClone is not nulled, but Unity's == null is true for a destroyed object, so
            // later calls skip it.
            Destroy(guideClone.gameObject);
        }
    }

    public void showHide(bool show)
    {
        if(guideClone == null)
        {
            return;
        }
        else
        {
            guideClone.gameObject.SetActive(show);
            if (show)
            {
                // Reactivating the object does not by itself replay the pointer animation, so it
                // is played by name.
                guideClone.GetComponent<Animator>().Play(aniName);
            }
        }
    }
}
