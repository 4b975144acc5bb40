/*
 * Loads three configuration asset bundles at startup and then serves localized strings from them.
 * Awake keeps the object alive across scenes, registers it as the static instance that getInst
 * returns, reads the saved language index from PlayerPrefs (default 1) and starts LoadGameData.
 * That coroutine fetches the language, level and unit bundles one after another from ResPath's
 * base and platform folders. It loads the "game" scene only after all three fields are assigned,
 * so code in that scene can rely on them. The text helpers look up a row by id and pick the column
 * at languageID.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class GameDataMgr : MonoBehaviour
{

    [HideInInspector]
    public LanguageData languageData;

    [HideInInspector]
    public LevelData levelData;

    /// <summary>
    /// 单位配置
    /// </summary>
    [HideInInspector]
    public UnitData unitData;
    /// <summary>
    /// Index into LanguageInfo.languageLst. The property only stores it; it does no range check and
    /// does not write PlayerPrefs.
    /// </summary>
    private int curLanguageId;
    public int languageID
    {
        set
        {
            curLanguageId = value;
        }
        get
        {
            return curLanguageId;
        }
    }
    static GameDataMgr instance = null;

    public static GameDataMgr getInst()
    {
        return instance;
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        languageID = PlayerPrefs.GetInt("languageID", 1);
        instance = this;
        DontDestroyOnLoad(gameObject);
        StartCoroutine(LoadGameData());
    }

    public IEnumerator LoadGameData()
    {
        string szPath = ResPath.ResBaseUrl + ResPath.PlatformUrl;
        WWW language = new WWW(szPath + "language.assetbundle");
        yield return language;
        // mainAsset is cast with as, so a bundle whose main asset is another type leaves the field
        // null.
        languageData = language.assetBundle.mainAsset as LanguageData;

        WWW level = new WWW(szPath + "lvupExp.assetbundle");
        yield return level;
        levelData = level.assetBundle.mainAsset as LevelData;

        WWW unit = new WWW(szPath + "Unit.assetbundle");
        yield return unit;
        unitData = unit.assetBundle.mainAsset as UnitData;

        SceneManager.LoadScene("game");
    }


    /// <summary>
    /// An unknown id leaves the text unchanged. languageID must be below the row's column count,
    /// which is 9 as LanguageInfo reads it.
    /// </summary>
    public void setLanguageTxt(Text txt, int id)
    {
        LanguageInfo info = languageData.getConfigByID(id);
        if (info != null)
        {
            txt.text = info.languageLst[languageID];
        }
    }

    /// <summary>
    /// Same lookup as the setters, but an unknown id returns string.Empty.
    /// </summary>
    public string getLanguageTxt(int id)
    {
        LanguageInfo info = languageData.getConfigByID(id);
        if (info != null)
        {
            return info.languageLst[languageID];
        }
        return string.Empty;
    }

    public void setLanguageTxt(TextMesh txt, int id)
    {
        LanguageInfo info = languageData.getConfigByID(id);
        if (info != null)
        {
            txt.text = info.languageLst[languageID];
        }
    }
}
