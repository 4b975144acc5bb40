using UnityEngine;



#region enum

#endregion
/// <summary>
/// Empty plain class; it holds no data.
/// </summary>
public class mGameData
{

}
