/*
 * Reads and writes Windows registry values under a key path made from UIChanger.GetFourthLabel(),
 * a string from StringDecoder and the subKey. Every exception is swallowed. When a read fails, the
 * default is written back and then returned.
 */
using System;
using Microsoft.Win32;

internal sealed class RegistryStore
{
	internal static bool HasValue(string subKey, string valueName)
	{
		try
		{
			// HasValue returns true only when a value is returned. A missing value, a missing key
			// or any exception all yield false.
			object value = Registry.GetValue(App.Views.UIChanger.GetFourthLabel() + StringDecoder.GetString(994823733) + subKey, valueName, null);
			if (value != null)
			{
				return true;
			}
			return false;
		}
		catch
		{
			return false;
		}
	}

	internal static object ReadValue(string subKey, string valueName, object defaultValue)
	{
		try
		{
			return Registry.GetValue(App.Views.UIChanger.GetFourthLabel() + StringDecoder.GetString(994823733) + subKey, valueName, defaultValue);
		}
		catch
		{
			WriteValue(subKey, valueName, defaultValue);
			return defaultValue;
		}
	}

	internal static double ReadDouble(string subKey, string valueName, double defaultValue)
	{
		try
		{
			object value = Registry.GetValue(App.Views.UIChanger.GetFourthLabel() + StringDecoder.GetString(994823733) + subKey, valueName, defaultValue);
			if (value != null)
			{
				// The stored text is parsed as a double. A parse failure goes to the catch, which
				// writes the default over the stored value.
				return double.Parse(value.ToString());
			}
		}
		catch
		{
			WriteValue(subKey, valueName, defaultValue);
			return defaultValue;
		}
		// This is reached when the value comes back null, as Registry.GetValue does for a missing
		// key.
		return defaultValue;
	}

	internal static string[] ReadArray(string subKey, string valueName, string[] defaultValue, char separator, bool writeDefault)
	{
		string text = string.Empty;
		try
		{
			// A stored value that is not a string makes this cast throw, and the catch then writes
			// the default array back.
			text = (string)ReadValue(subKey, valueName, string.Empty);
		}
		catch
		{
			WriteArray(subKey, valueName, defaultValue, separator);
			return defaultValue;
		}
		// With writeDefault, an empty or missing value is replaced by the joined defaults, which
		// are also returned.
		if (writeDefault && (text == null || text == string.Empty))
		{
			text = string.Empty;
			WriteArray(subKey, valueName, defaultValue, separator);
			return defaultValue;
		}
		if (text == null)
		{
			text = string.Empty;
		}
		// For example, "a;b" split on ';' gives ["a", "b"], while empty text gives a single empty
		// string.
		return text.Split(separator);
	}

	internal static void WriteValue(string subKey, string valueName, object value)
	{
		try
		{
			Registry.SetValue(App.Views.UIChanger.GetFourthLabel() + StringDecoder.GetString(994823733) + subKey, valueName, value);
		}
		catch
		{
		}
	}

	internal static void WriteArray(string subKey, string valueName, string[] values, char separator)
	{
		try
		{
			WriteValue(subKey, valueName, string.Join(separator.ToString(), values));
		}
		catch
		{
		}
	}
}
