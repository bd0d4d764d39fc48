/*
 * Compares the current UTC time with a decoded timestamp and a window before it, but both branches
 * return true and the formatted message is discarded.
 */
using System;
using System.Globalization;

internal static class ExpiryGuard
{
	private static bool Check(bool bypassCheck)
	{
		DateTime d = DateTime.Parse(StringDecoder.GetString(994997584), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		DateTime utcNow = DateTime.UtcNow;
		if (utcNow > d || utcNow < d.AddDays(-1.2345671E+10))
		{
			string name = typeof(ExpiryGuard).Assembly.GetName().Name;
			string.Format(StringDecoder.GetString(994829205), name);
			return true;
		}
		return true;
	}

	/// <summary>
	/// Both entry points run the same check; only the flag differs, and only IsExpired returns the
	/// result.
	/// </summary>
	public static bool IsExpired()
	{
		return Check(bypassCheck: false);
	}

	public static void Enforce()
	{
		Check(bypassCheck: true);
	}
}
