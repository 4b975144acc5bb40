/*
 * Drives a star-rating popup. Start wires every star button, resets the panel and logs its
 * appearance. A star click lights masks up to that star and shows the follow-up buttons. The
 * continue button then opens the store page for a fifth-star rating, or swaps to a comment panel
 * for any lower one. Every exit destroys the panel's GameObject: closing without rating adds one
 * to the game manager's rejection count, while the store and send-comment paths set its evaluated
 * flag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIEvaluatePanel : BaseUI
{
    public Text m_AssetText;

    public Button m_CloseBut;

    public Button m_NextTimeBut;
    public Text m_NextTimeBut_Text;
    public Button m_ContinueBut;
    public Text m_ContinueBut_Text;

    public UIEvaluateStarsButton[] m_StarsArray;

    public RectTransform m_Finger;

    private UIEvaluateStarsButton m_LastStars;

    private Vector2 m_Text_StarsImagePos;
    private Vector2 m_Text_DiamondImagePos;

    // 新评分界面
    public Transform nostarTxt;
    public Transform star4Txt;
    public Transform star5Txt;
    public Transform scorePanel;
    public Transform commentPanel;
    public Button commentSendBtn;
    public Button commentCloseBtn;

    /// <summary>
    /// Star clicks are accepted only while this is true. ReStartStarsButton sets it, and it is
    /// cleared only when the top star is picked.
    /// </summary>
    private bool m_ButControl;
    /// <summary>
    /// Zero-based index of the last star clicked, so 4 means the fifth star; the continue button
    /// reads it to choose its branch.
    /// </summary>
    int selectStarNum;
    BigInteger awardGold;

    void Awake()
    {
        m_NextTimeBut.onClick.AddListener(() =>
       {
           GameMgr.getInst().rejectEvaluateNum += 1;
           MusicControl.getInst().playSound(soundType.buttonClick);
           PlatformHelper.getInst().GADesignEvent("Judge_NextTime_Click");
           close();
       });
        m_ContinueBut.onClick.AddListener(() =>
       {
           MusicControl.getInst().playSound(soundType.buttonClick);
           // Only index 4 leads to the store page; indices 0 to 3 hide the score panel and show
           // the comment panel.
           if (selectStarNum == 4)
           {
               GameMgr.getInst().isEvaluate = true;
               Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.ratingapp");
               PlatformHelper.getInst().GADesignEvent("Judge_GooglePlay_Click");
               close();
           }
           else
           {
               commentPanel.gameObject.SetActive(true);
               scorePanel.gameObject.SetActive(false);
               PlatformHelper.getInst().GADesignEvent("Judge_Suggest_Click");
           }
       });
        m_CloseBut.onClick.AddListener(() =>
       {
           GameMgr.getInst().rejectEvaluateNum += 1;
           MusicControl.getInst().playSound(soundType.buttonClick);
           PlatformHelper.getInst().GADesignEvent("Judge_Close_Click");
           close();
       });
        commentCloseBtn.onClick.AddListener(() =>
        {

            GameMgr.getInst().rejectEvaluateNum += 1;
            PlatformHelper.getInst().GADesignEvent("Judge_Close_Click");
            MusicControl.getInst().playSound(soundType.buttonClick);
            close();
        });
        commentSendBtn.onClick.AddListener(() =>
        {
            GameMgr.getInst().isEvaluate = true;
            MusicControl.getInst().playSound(soundType.buttonClick);
            close();
        });
        // Assumes the star array has at least one element; with zero elements the index is -1 and
        // this throws.
        m_LastStars = m_StarsArray[m_StarsArray.Length - 1];

    }
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < m_StarsArray.Length; i++)
        {
            AddStarsButtonOnClick(m_StarsArray[i], i);
        }

        ReStartStarsButton();
        PlatformHelper.getInst().GADesignEvent("Judge_Appear");
    }
    void ReStartStarsButton()
    {
        m_ButControl = true;
        for (int i = 0; i < m_StarsArray.Length; i++)
        {
            m_StarsArray[i].m_StarsMask.gameObject.SetActive(false);
        }
        m_NextTimeBut.gameObject.SetActive(false);
        m_ContinueBut.gameObject.SetActive(false);
        awardGold = GameMgr.getInst().getOffLineGold(60 * 60);

        // Both reward labels are blanked, so no amount is shown before a rating is chosen.
        star4Txt.Find("awardText").GetComponent<Text>().text = string.Empty;
        star5Txt.Find("awardText").GetComponent<Text>().text = string.Empty;


    }
    void AddStarsButtonOnClick(UIEvaluateStarsButton item, int index)
    {
        // index is a parameter of this call, so each listener keeps its own star position rather
        // than a shared loop value.
        item.m_StarsButton.onClick.AddListener(() =>
       {
           MusicControl.getInst().playSound(soundType.buttonClick);
           StarsButtonOnClick(index);
       });
    }
    void StarsButtonOnClick(int index)
    {
        if (!m_ButControl)
        {
            return;
        }

        for (int i = 0; i < m_StarsArray.Length; i++)
        {
            // Stars 0 through index are lit and the rest unlit; for example, index 2 turns on
            // masks 0, 1 and 2 and turns off 3 and up. The activeSelf checks skip SetActive calls
            // that would change nothing.
            if (i < index + 1)
            {
                if (!m_StarsArray[i].m_StarsMask.gameObject.activeSelf)
                {
                    m_StarsArray[i].m_StarsMask.gameObject.SetActive(true);
                }
            }
            else
            {
                if (m_StarsArray[i].m_StarsMask.gameObject.activeSelf)
                {
                    m_StarsArray[i].m_StarsMask.gameObject.SetActive(false);
                }
            }
        }
        selectStarNum = index;
        if (index == 4)
        {
            m_NextTimeBut.gameObject.SetActive(true);
            m_ContinueBut.gameObject.SetActive(true);
            m_ContinueBut.transform.Find("Text").GetComponent<Text>().text = "Google Play";
            // Locks out further star clicks so the fifth-star choice and its store label stay
            // fixed.
            m_ButControl = false;

            nostarTxt.gameObject.SetActive(false);
            star4Txt.gameObject.SetActive(false);
            star5Txt.gameObject.SetActive(true);

        }
        else
        {
            m_NextTimeBut.gameObject.SetActive(true);
            m_ContinueBut.gameObject.SetActive(true);
            // Lower ratings leave star clicks enabled, so the user can pick again; the continue
            // label is set from the language table with id 35.
            GameDataMgr.getInst().setLanguageTxt(m_ContinueBut.transform.Find("Text").GetComponent<Text>(), 35);
            nostarTxt.gameObject.SetActive(false);
            star4Txt.gameObject.SetActive(true);
            star5Txt.gameObject.SetActive(false);
        }
    }
    void close()
    {
        // Destroying the GameObject ends the popup, and its listeners and fields go with it.
        Destroy(gameObject);
    }
}
