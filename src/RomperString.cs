/*
 * Formats a float of seconds with exactly one truncated decimal digit and a leading zero below
 * ten: 3.27 gives "03.2" and 12 gives "12.0".
 */
using UnityEngine;

public static class RomperString
{
	public static string FloatToSeconds(float formatMe)
	{
		string seconds = formatMe.ToString(System.Globalization.CultureInfo.InvariantCulture);
		if (seconds.Contains("."))
		{
			seconds = seconds.Substring(0, seconds.IndexOf('.') + 2);
		}
		else
		{
			seconds += ".0";
		}
		if (formatMe < 10.0f)
		{
			seconds = "0" + seconds;
		}
		return seconds;
	}
}
