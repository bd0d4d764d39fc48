/*
 * Static helpers that convert big integers to fixed-width decimal groups and to 32-symbol strings,
 * and back. SplitIntoGroups and JoinGroups reverse each other when the group widths agree, both
 * padding decimal text on the left. SplitDecimalParts cuts a value at fixed powers of ten. Each
 * EncodeBase32/DecodeBase32 pair works most-significant-digit first and uses only its own matching
 * digit tables, so text written by one alphabet must be read back by the same one. No state is
 * shared, and StringHash and the Trim methods stand alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

internal sealed class BigNumberCodec
{
	public BigNumberCodec()
	{
	}

	/// <summary>
	/// Runs two multiply-by-33-and-XOR accumulators side by side, one over even-indexed and one
	/// over odd-indexed characters, and stops at the end of the string or at the first '\0'.
	/// Arithmetic wraps silently in the default unchecked context, and the two halves are mixed as
	/// num + num2 * 1566083941 before the cast to uint.
	/// </summary>
	internal static uint StringHash(string value)
	{
		// Both accumulators start from the same seed, so an empty string still yields a fixed
		// nonzero mix of the two seeds.
		int num = 5381;
		int num2 = num;
		for (int i = 0; i < value.Length && value[i] != '\0'; i += 2)
		{
			num = (num << 5) + num ^ (int)value[i];
			// Stops before reading past the last character when the length is odd, or when the odd
			// slot holds the terminator.
			if (i == value.Length - 1 || value[i + 1] == '\0')
			{
				break;
			}
			num2 = (num2 << 5) + num2 ^ (int)value[i + 1];
		}
		return (uint)(num + num2 * 1566083941);
	}

	/// <summary>
	/// Takes the absolute value and keeps only its leading four decimal digits, so 123456 becomes
	/// 1234 and -98 becomes 98.
	/// </summary>
	internal static int TrimToFourDigits(int value)
	{
		if (value < 0)
		{
			value = -value;
		}
		string text = value.ToString();
		if (text.Length <= 4)
		{
			return value;
		}
		text = new string(((IEnumerable<char>)text).Take(4).ToArray());
		return Convert.ToInt32(text);
	}

	/// <summary>
	/// Keeps the leading eight decimal digits, so 4294967295 becomes 42949672, and values of eight
	/// digits or fewer are returned unchanged.
	/// </summary>
	internal static uint TrimToEightDigits(uint value)
	{
		string text = value.ToString();
		if (text.Length <= 8)
		{
			return value;
		}
		text = new string(((IEnumerable<char>)text).Take(8).ToArray());
		return Convert.ToUInt32(text);
	}

	/// <summary>
	/// Cuts the decimal text of the value into consecutive groups of the given widths, e.g. 123456
	/// with widths [2,4] gives [12, 3456]. Digits beyond the total width are ignored.
	/// </summary>
	internal static uint[] SplitIntoGroups(BigInteger value, int[] groupLengths)
	{
		string text = value.ToString();
		// When the widths add up to more digits than the value has, the decoded padding string is
		// prepended once per missing position so that the cuts line up from the left.
		if (((IEnumerable<int>)groupLengths).Sum() > text.Length)
		{
			string text2 = string.Empty;
			for (int i = 0; i < ((IEnumerable<int>)groupLengths).Sum() - text.Length; i++)
			{
				text2 = text2 + StringDecoder.GetString(994828982);
			}
			text = text2 + text;
		}
		List<uint> list = new List<uint>();
		int num = 0;
		foreach (int num2 in groupLengths)
		{
			list.Add(Convert.ToUInt32(text.Substring(num, num2)));
			num = num + num2;
		}
		return list.ToArray();
	}

	/// <summary>
	/// Each pair is (value, width): the value is left-padded to its width and the pieces are
	/// concatenated, e.g. (12,2),(3456,4) parses back to 123456. A value already wider than its
	/// width is kept whole, which shifts every later group.
	/// </summary>
	internal static BigInteger JoinGroups((uint, int)[] groups)
	{
		string text = string.Empty;
		foreach (var (num, num2) in groups)
		{
			string text2 = num.ToString();
			if (text2.Length < num2)
			{
				string text3 = string.Empty;
				for (int i = 0; i < num2 - text2.Length; i++)
				{
					text3 = text3 + StringDecoder.GetString(994828982);
				}
				text2 = text3 + text2;
			}
			text += text2;
		}
		return BigInteger.Parse(text);
	}

	/// <summary>
	/// Splits at 10^11, 10^8 and 10^4, so first takes everything above eleven digits, second three
	/// digits, third four and fourth four. For 123456789012345 this gives 1234, 567, 8901 and 2345.
	/// </summary>
	internal static void SplitDecimalParts(BigInteger value, out int first, out int second, out int third, out int fourth)
	{
		// BigInteger division already truncates; the double round-trip and Floor do not change
		// non-negative results.
		first = (int)Math.Floor((double)(value / 100000000000));
		second = (int)Math.Floor((double)((value - (BigInteger)first * 100000000000) / 100000000));
		third = (int)Math.Floor((double)((value - (BigInteger)first * 100000000000 - (BigInteger)second * 100000000) / 10000));
		fourth = (int)Math.Floor((double)((value - (BigInteger)first * 100000000000 - (BigInteger)second * 100000000 - (BigInteger)third * 10000) / 1));
	}

	/// <summary>
	/// Collects the digits of the absolute value least-significant first, adds zeros at the front
	/// of that list until it reaches length, then reverses. For 42 with length 4 the list becomes
	/// [0,0,2,4] and the result is [4,2,0,0].
	/// </summary>
	internal static int[] ToDigitArray(int value, int length)
	{
		if (value < 0)
		{
			value = -value;
		}
		List<int> list = new List<int>();
		while (value > 9)
		{
			int num = (int)Math.Floor((double)value / 10.0);
			list.Add(value - num * 10);
			value = num;
		}
		list.Add(value);
		while (list.Count < length)
		{
			list.Insert(0, 0);
		}
		return list.Reverse<int>().ToArray();
	}

	/// <summary>
	/// Writes length base-32 digits, most significant first: each position divides by
	/// 32^(length-1-i) and subtracts what it consumed. For 40 with length 2 the digits are 1 and 8,
	/// giving "3A". The last position takes whatever remains, so a value of 32^length or more
	/// leaves a digit above 31, which the table turns into its fallback '2'.
	/// </summary>
	internal static string EncodeBase32Primary(BigInteger value, int length)
	{
		int[] array = new int[length];
		for (int i = 0; i < length; i++)
		{
			if (length - 1 - i == 0)
			{
				array[i] = (int)value;
				continue;
			}
			BigInteger divisor = new BigInteger(1);
			for (int j = 0; j < length - 1 - i; j++)
			{
				divisor = BigInteger.Multiply(divisor, new BigInteger(32));
			}
			array[i] = (int)Math.Floor((double)BigInteger.Divide(value, divisor));
			BigInteger chunk = new BigInteger(array[i]);
			chunk = BigInteger.Multiply(chunk, divisor);
			value = BigInteger.Subtract(value, chunk);
		}
		string text = string.Empty;
		for (int k = 0; k < length; k++)
		{
			text += EncodeDigitPrimary(array[k]).ToString();
		}
		return text;
	}

	/// <summary>
	/// Same digit split as EncodeBase32Primary but with the alternate table, so 40 with length 2
	/// gives "9E" instead of "3A".
	/// </summary>
	internal static string EncodeBase32Alternate(BigInteger value, int length)
	{
		int[] array = new int[length];
		for (int i = 0; i < length; i++)
		{
			if (length - 1 - i == 0)
			{
				array[i] = (int)value;
				continue;
			}
			BigInteger divisor = new BigInteger(1);
			for (int j = 0; j < length - 1 - i; j++)
			{
				divisor = BigInteger.Multiply(divisor, new BigInteger(32));
			}
			array[i] = (int)Math.Floor((double)BigInteger.Divide(value, divisor));
			BigInteger chunk = new BigInteger(array[i]);
			chunk = BigInteger.Multiply(chunk, divisor);
			value = BigInteger.Subtract(value, chunk);
		}
		string text = string.Empty;
		for (int k = 0; k < length; k++)
		{
			text += EncodeDigitAlternate(array[k]).ToString();
		}
		return text;
	}

	/// <summary>
	/// Multiplies by value exponent times; an exponent of zero or below returns 1.
	/// </summary>
	internal static BigInteger Power(BigInteger value, int exponent)
	{
		BigInteger result = new BigInteger(1);
		while (exponent > 0)
		{
			result *= value;
			exponent--;
		}
		return result;
	}

	/// <summary>
	/// Reads the text from its last character, adding digit * 32^k for the k-th character from the
	/// right, so "3A" gives 8 + 1 * 32 = 40. An empty string gives 0.
	/// </summary>
	internal static BigInteger DecodeBase32Primary(string text)
	{
		// Reversing lets place grow by one factor of 32 per step, starting from the least
		// significant character.
		char[] array = text.ToCharArray().Reverse().ToArray();
		int num = 0;
		BigInteger result = new BigInteger(0);
		BigInteger place = new BigInteger(1);
		char[] array2 = array;
		foreach (char digit in array2)
		{
			if (num == 0)
			{
				result = new BigInteger(DecodeDigitPrimary(digit));
			}
			else
			{
				BigInteger term = BigInteger.Multiply(place, new BigInteger(DecodeDigitPrimary(digit)));
				result = BigInteger.Add(result, term);
			}
			place = BigInteger.Multiply(place, new BigInteger(32));
			num++;
		}
		return result;
	}

	/// <summary>
	/// Same positional sum as DecodeBase32Primary but through the alternate table, so "9E" decodes
	/// to 40.
	/// </summary>
	internal static BigInteger DecodeBase32Alternate(string text)
	{
		char[] array = text.ToCharArray().Reverse().ToArray();
		int num = 0;
		BigInteger result = new BigInteger(0);
		BigInteger place = new BigInteger(1);
		char[] array2 = array;
		foreach (char digit in array2)
		{
			if (num == 0)
			{
				result = new BigInteger(DecodeDigitAlternate(digit));
			}
			else
			{
				BigInteger term = BigInteger.Multiply(place, new BigInteger(DecodeDigitAlternate(digit)));
				result = BigInteger.Add(result, term);
			}
			place = BigInteger.Multiply(place, new BigInteger(32));
			num++;
		}
		return result;
	}

	internal static int DecodeDigitPrimary(char digit)
	{
		return digit switch
		{
			'2' => 0, 
			'3' => 1, 
			'4' => 2, 
			'5' => 3, 
			'6' => 4, 
			'7' => 5, 
			'8' => 6, 
			'9' => 7, 
			'A' => 8, 
			'a' => 8, 
			'B' => 9, 
			'b' => 9, 
			'C' => 10, 
			'c' => 10, 
			'D' => 11, 
			'd' => 11, 
			'E' => 12, 
			'e' => 12, 
			'F' => 13, 
			'f' => 13, 
			'G' => 14, 
			'g' => 14, 
			'H' => 15, 
			'h' => 15, 
			'J' => 16, 
			'j' => 16, 
			'K' => 17, 
			'k' => 17, 
			'L' => 18, 
			'l' => 18, 
			'M' => 19, 
			'm' => 19, 
			'N' => 20, 
			'n' => 20, 
			'P' => 21, 
			'p' => 21, 
			'Q' => 22, 
			'q' => 22, 
			'R' => 23, 
			'r' => 23, 
			'S' => 24, 
			's' => 24, 
			'T' => 25, 
			't' => 25, 
			'U' => 26, 
			'u' => 26, 
			'V' => 27, 
			'v' => 27, 
			'W' => 28, 
			'w' => 28, 
			'X' => 29, 
			'x' => 29, 
			'Y' => 30, 
			'y' => 30, 
			'Z' => 31, 
			'z' => 31, 
			_ => 0, 
		};
	}

	/// <summary>
	/// Inverse of DecodeDigitPrimary with uppercase output; digits outside 0-31 become '2'.
	/// </summary>
	internal static char EncodeDigitPrimary(int digit)
	{
		return digit switch
		{
			0 => '2', 
			1 => '3', 
			2 => '4', 
			3 => '5', 
			4 => '6', 
			5 => '7', 
			6 => '8', 
			7 => '9', 
			8 => 'A', 
			9 => 'B', 
			10 => 'C', 
			11 => 'D', 
			12 => 'E', 
			13 => 'F', 
			14 => 'G', 
			15 => 'H', 
			16 => 'J', 
			17 => 'K', 
			18 => 'L', 
			19 => 'M', 
			20 => 'N', 
			21 => 'P', 
			22 => 'Q', 
			23 => 'R', 
			24 => 'S', 
			25 => 'T', 
			26 => 'U', 
			27 => 'V', 
			28 => 'W', 
			29 => 'X', 
			30 => 'Y', 
			31 => 'Z', 
			_ => '2', 
		};
	}

	/// <summary>
	/// Uses the same 32 characters as the primary table in a different order, with letters matched
	/// in either case. Unknown characters decode to 0.
	/// </summary>
	internal static int DecodeDigitAlternate(char digit)
	{
		return digit switch
		{
			'2' => 0, 
			'9' => 1, 
			'7' => 2, 
			'5' => 3, 
			'6' => 4, 
			'4' => 5, 
			'8' => 6, 
			'3' => 7, 
			'E' => 8, 
			'e' => 8, 
			'B' => 9, 
			'b' => 9, 
			'Q' => 10, 
			'q' => 10, 
			'D' => 11, 
			'd' => 11, 
			'A' => 12, 
			'a' => 12, 
			'F' => 13, 
			'f' => 13, 
			'G' => 14, 
			'g' => 14, 
			'K' => 15, 
			'k' => 15, 
			'J' => 16, 
			'j' => 16, 
			'H' => 17, 
			'h' => 17, 
			'L' => 18, 
			'l' => 18, 
			'M' => 19, 
			'm' => 19, 
			'N' => 20, 
			'n' => 20, 
			'P' => 21, 
			'p' => 21, 
			'C' => 22, 
			'c' => 22, 
			'S' => 23, 
			's' => 23, 
			'R' => 24, 
			'r' => 24, 
			'T' => 25, 
			't' => 25, 
			'W' => 26, 
			'w' => 26, 
			'V' => 27, 
			'v' => 27, 
			'U' => 28, 
			'u' => 28, 
			'Z' => 29, 
			'z' => 29, 
			'Y' => 30, 
			'y' => 30, 
			'X' => 31, 
			'x' => 31, 
			_ => 0, 
		};
	}

	/// <summary>
	/// Inverse of DecodeDigitAlternate. The value 28 is emitted as lowercase 'u', which still
	/// decodes to 28 because the decoder accepts both cases.
	/// </summary>
	internal static char EncodeDigitAlternate(int digit)
	{
		return digit switch
		{
			0 => '2', 
			1 => '9', 
			2 => '7', 
			3 => '5', 
			4 => '6', 
			5 => '4', 
			6 => '8', 
			7 => '3', 
			8 => 'E', 
			9 => 'B', 
			10 => 'Q', 
			11 => 'D', 
			12 => 'A', 
			13 => 'F', 
			14 => 'G', 
			15 => 'K', 
			16 => 'J', 
			17 => 'H', 
			18 => 'L', 
			19 => 'M', 
			20 => 'N', 
			21 => 'P', 
			22 => 'C', 
			23 => 'S', 
			24 => 'R', 
			25 => 'T', 
			26 => 'W', 
			27 => 'V', 
			28 => 'u', 
			29 => 'Z', 
			30 => 'Y', 
			31 => 'X', 
			_ => '2', 
		};
	}
}
