/*
 * Runs a language picker with nine buttons named Button0 to Button8. Awake maps SystemLanguage
 * names to button ids, all Chinese variants to 0, and wires each button to onClickBtn. Start
 * applies the saved id, or on first run the device language, using 1 for unmapped languages.
 * onClickBtn moves the check mark, saves the id and fires GameMgr.languageEvent, which this panel
 * also listens to so its close label is re-localized.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyLanguageUI : BaseUI
{
    Dictionary<string, int> languageNameValue = new Dictionary<string, int>();

    private void Awake()
    {
        Debug.Log(">>>>>>>>>>>>>:");
        languageNameValue.Add(SystemLanguage.ChineseSimplified.ToString(), 0);
        languageNameValue.Add(SystemLanguage.Chinese.ToString(), 0);
        languageNameValue.Add(SystemLanguage.ChineseTraditional.ToString(), 0);
        languageNameValue.Add(SystemLanguage.English.ToString(), 1);
        languageNameValue.Add(SystemLanguage.Japanese.ToString(), 2);
        languageNameValue.Add(SystemLanguage.Korean.ToString(), 3);
        languageNameValue.Add(SystemLanguage.German.ToString(), 4);
        languageNameValue.Add(SystemLanguage.French.ToString(), 5);
        languageNameValue.Add(SystemLanguage.Dutch.ToString(), 6);
        languageNameValue.Add(SystemLanguage.Arabic.ToString(), 7);
        languageNameValue.Add(SystemLanguage.Russian.ToString(), 8);

        for (int i = 0; i < 9; i++)
        {
            // sendBtn is declared inside the loop, so each listener captures its own button.
            Transform sendBtn = transform.Find("Button" + i);
            sendBtn.Find("gou").gameObject.SetActive(false);
            sendBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                MusicControl.getInst().playSound(soundType.buttonClick);
                // The id is the seventh character of the name: "Button3".Substring(6, 1) gives
                // "3". This only works for single-digit ids.
                onClickBtn(int.Parse(sendBtn.name.Substring(6,1)));
            });
        }
       

   
        transform.Find("closeBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Unsubscribes before destroying, so later language events do not reach this panel.
            GameMgr.getInst().languageEvent -= updateLanguage;
            MusicControl.getInst().playSound(soundType.buttonClick);
            Destroy(gameObject);
        });
    }

    void Start()
    {
        // -1 means no choice has been saved yet. With a saved choice, the id comes from
        // GameDataMgr.languageID rather than the PlayerPrefs value.
        if (PlayerPrefs.GetInt("languageID", -1) == -1)
        {
            string curlanguageStr = Application.systemLanguage.ToString();
            Debug.Log(">>>>>>>>curlanguageStr:" + curlanguageStr);
            if (languageNameValue.ContainsKey(curlanguageStr))
            {
                onClickBtn(languageNameValue[curlanguageStr]);
            }
            else
            {
                GameDataMgr.getInst().languageID = 1;
                onClickBtn(1);
            }
            
        }
        else
        {
            onClickBtn(GameDataMgr.getInst().languageID);
        }
        Debug.Log(">>>>>>>>>>>>>>>>language:" + GameDataMgr.getInst().languageID);
        // The subscription comes after the onClickBtn above, so that first event misses this
        // panel. The direct updateLanguage call covers it.
        GameMgr.getInst().languageEvent += updateLanguage;
        updateLanguage(string.Empty);
    }

    private void updateLanguage(string str)
    {
        // Sets the close button label from text id 34 in the current language.
        GameDataMgr.getInst().setLanguageTxt(transform.Find("closeBtn").Find("Text").GetComponent<Text>(), 34);
    }

    private void onClickBtn(int id)
    {
        // id must be 0 to 8. Find returns null for other values, and the Find call on it then
        // throws.
        Transform choiceTR = transform.Find("Button" + id);
        for (int i = 0; i < 9; i++)
        {
            Transform langTR = transform.Find("Button" + i);
            langTR.Find("gou").gameObject.SetActive(false);
            langTR.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1);
        }
        choiceTR.Find("gou").gameObject.SetActive(true);
        choiceTR.Find("Text").GetComponent<Text>().color = new Color(0.258f, 0.439f, 0.196f);
        PlayerPrefs.SetInt("languageID", id);
        GameDataMgr.getInst().languageID = id;
        // The delegate is null when nothing is subscribed, so it is checked before invoking.
        if (GameMgr.getInst().languageEvent != null)
        {
            GameMgr.getInst().languageEvent(string.Empty);
        }
    }
}
