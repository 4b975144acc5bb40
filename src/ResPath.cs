using UnityEngine;

/// <summary>
/// Where the data bundles live: ResBaseUrl + PlatformUrl is the folder URL, to which GameDataMgr
/// appends the bundle's file name.
/// </summary>
public static class ResPath {

	public static string ResBaseUrl
	{
		get { return "file://" + Application.streamingAssetsPath + "/"; }
	}

	public static string PlatformUrl
	{
		get { return "Android/"; }
	}
}
