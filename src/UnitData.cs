/*
 * Holds the number suffixes that GameMgr's formatting uses. ReadData keeps one text column per row
 * in row order, so entry i is the suffix for i dropped three-digit groups. getConfigByIndex
 * returns an empty string past the end.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Data;

[System.Serializable]
public class UnitData : ScriptableObject
{
    public List<string> unitAllData = new List<string>();

    public void ReadData(DataTable i_dtData)
    {
        for (int i = 0; i < i_dtData.Rows.Count; i++)
        {
            DataRow dr = i_dtData.Rows[i];
            UnitInfo data = new UnitInfo();
            data.getData(dr.ItemArray);
            unitAllData.Add(data.unit);
        }
    }

    public string getConfigByIndex(int index)
    {
        if (index >= unitAllData.Count)
        {
            return string.Empty;
        }
        return unitAllData[index];
    }
}


[System.Serializable]
public class UnitInfo
{
    public string unit;
    public void getData(object[] data)
    {
        int index = 0;
        // Column 0 is skipped, and the suffix is read from column 1.
        index+=1;
        unit = data[index++].ToString();
    }
}
