using System;
using System.Globalization;

/// <summary>
/// Time and table helpers. Day strings are "yyyyMMdd", the format GameMgr parses birthDay with.
/// </summary>
public static class GameDataUtils {

	public static long getCurTicks()
	{
		return DateTime.Now.Ticks;
	}

	public static string getCurDayString()
	{
		return DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Seconds since midnight; it starts again at 0 each day.
	/// </summary>
	public static double getCurDayTotalSeconds()
	{
		return DateTime.Now.TimeOfDay.TotalSeconds;
	}

	/// <summary>
	/// An empty or unreadable table cell reads as 0.
	/// </summary>
	public static int ReadInt(string str)
	{
		int value;
		if (int.TryParse(str == null ? null : str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
		{
			return value;
		}
		return 0;
	}
}
