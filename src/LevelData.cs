/*
 * Holds the level table. ReadData parses each row's first four columns into a LevelInfo, and
 * getConfigByLv returns the first row whose level matches, or null. getExp turns exp and expUnit
 * into a BigInteger through GameMgr, so it needs a live GameMgr instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Data;

[System.Serializable]
public class LevelData : ScriptableObject
{
    public List<LevelInfo> allData = new List<LevelInfo>();

    public void ReadData(DataTable i_dtData)
    {
        for (int i = 0; i < i_dtData.Rows.Count; i++)
        {
            DataRow dr = i_dtData.Rows[i];
            LevelInfo data = new LevelInfo();
            data.getData(dr.ItemArray);
            allData.Add(data);
        }
    }

    public LevelInfo getConfigByLv(int Lv)
    {
        for (int i = 0; i < allData.Count; i++)
        {
            LevelInfo info = allData[i];
            if (info.level == Lv)
            {
                return info;
            }
        }
        return null;
    }

}


[System.Serializable]
public class LevelInfo
{
    public int level;
    public int exp;
    public int expUnit;
    /// <summary>
    /// Only values above 0 make upGradeLevel and checkNextEngineCanUnlock act, so 0 means the level
    /// unlocks no engine.
    /// </summary>
    public int unlockBeltID;

    public void getData(object[] data)
    {
        int index = 0;
        level = GameDataUtils.ReadInt(data[index++].ToString());
        exp = GameDataUtils.ReadInt(data[index++].ToString());
        expUnit = GameDataUtils.ReadInt(data[index++].ToString());
        unlockBeltID = GameDataUtils.ReadInt(data[index++].ToString());
    }

    /// <summary>
    /// exp × 1000^expUnit, so exp 5 with expUnit 2 gives 5,000,000.
    /// </summary>
    public BigInteger getExp()
    {
        return GameMgr.getInst().getBigInteger(exp, expUnit);
    }
}
