/*
 * Holds localized text rows in a ScriptableObject. ReadData turns each DataTable row into a
 * LanguageInfo with an integer id and nine text columns. getConfigByID finds the first row with a
 * matching id by linear scan, or returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Data;

[System.Serializable]
public class LanguageData : ScriptableObject
{
    public List<LanguageInfo> languageAllData = new List<LanguageInfo>();

    /// <summary>
    /// Appends without clearing, so a second call duplicates the rows and lookups keep returning
    /// the first copy.
    /// </summary>
    public void ReadData(DataTable i_dtData)
    {
        for (int i = 0; i < i_dtData.Rows.Count; i++)
        {
            DataRow dr = i_dtData.Rows[i];
            LanguageInfo data = new LanguageInfo();
            data.getData(dr.ItemArray);
            languageAllData.Add(data);
        }
    }

    public LanguageInfo getConfigByID(int id)
    {
        for (int i = 0; i < languageAllData.Count; i++)
        {
            LanguageInfo info = languageAllData[i];
            if (info.Id == id)
            {
                return info;
            }
        }
        return null;
    }
}


[System.Serializable]
public class LanguageInfo
{
    public int Id;
    public List<string> languageLst = new List<string>();

    public void getData(object[] data)
    {
        int index = 0;
        Id = GameDataUtils.ReadInt(data[index++].ToString());

        // Column 0 is the id, and columns 1 to 9 fill indices 0 to 8, so languageID must be within
        // 0 to 8.
        for (int i = 1; i < 10; i++)
        {
            string tmpDes = data[i].ToString();
            languageLst.Add(tmpDes);
        }
    }
}
