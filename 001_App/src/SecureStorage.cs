using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;

internal sealed class SecureStorage
{
	public SecureStorage()
	{
	}
	internal static void SaveToFile(string path, object value)
	{
		byte[] array = new byte[16];
		using (RandomNumberGenerator randomNumberGenerator = new RNGCryptoServiceProvider())
		{
			randomNumberGenerator.GetBytes(array);
		}
		Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(StringDecoder.GetString(994995720), Enumerable.ToArray<byte>(Enumerable.Concat<byte>(Encoding.ASCII.GetBytes(StringDecoder.GetString(994995839)), array)));
		byte[] bytes = rfc2898DeriveBytes.GetBytes(32);
		using (Aes aes = Aes.Create())
		{
			aes.Padding = PaddingMode.PKCS7;
			using (ICryptoTransform cryptoTransform = aes.CreateEncryptor(bytes, array))
			{
				using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
				{
					fileStream.Write(array, 0, array.Length);
					using (CryptoStream cryptoStream = new CryptoStream(fileStream, cryptoTransform, CryptoStreamMode.Write))
					{
						using (GZipStream gzipStream = new GZipStream(cryptoStream, CompressionLevel.Fastest))
						{
							BinaryFormatter binaryFormatter = new BinaryFormatter();
							binaryFormatter.Serialize(gzipStream, value);
						}
					}
				}
			}
		}
	}
	internal static T LoadFromFile<T>(string path)
	{
		byte[] array = new byte[16];
		using (FileStream fileStream = File.OpenRead(path))
		{
			fileStream.Read(array, 0, 16);
			Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(StringDecoder.GetString(994995720), Enumerable.ToArray<byte>(Enumerable.Concat<byte>(Encoding.ASCII.GetBytes(StringDecoder.GetString(994995839)), array)));
			byte[] bytes = rfc2898DeriveBytes.GetBytes(32);
			using (Aes aes = Aes.Create())
			{
				aes.Padding = PaddingMode.PKCS7;
				using (ICryptoTransform cryptoTransform = aes.CreateDecryptor(bytes, array))
				{
					using (CryptoStream cryptoStream = new CryptoStream(fileStream, cryptoTransform, CryptoStreamMode.Read))
					{
						using (GZipStream gzipStream = new GZipStream(cryptoStream, CompressionMode.Decompress))
						{
							BinaryFormatter binaryFormatter = new BinaryFormatter();
							try
							{
								object obj = binaryFormatter.Deserialize(gzipStream);
								return (T)(dynamic)obj;
							}
							catch (Exception ex)
							{
								Activation.ErrorDialog.ShowError(ex.ToString(), StringDecoder.GetString(994796480));
								throw;
							}
						}
					}
				}
			}
		}
	}
	internal static void SaveToSettings(string key, object value)
	{
		byte[] array = new byte[16];
		using (RandomNumberGenerator randomNumberGenerator = new RNGCryptoServiceProvider())
		{
			randomNumberGenerator.GetBytes(array);
		}
		Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(StringDecoder.GetString(994995720), Enumerable.ToArray<byte>(Enumerable.Concat<byte>(Encoding.ASCII.GetBytes(StringDecoder.GetString(994995839)), array)));
		byte[] bytes = rfc2898DeriveBytes.GetBytes(32);
		using (Aes aes = Aes.Create())
		{
			aes.Padding = PaddingMode.PKCS7;
			using (ICryptoTransform cryptoTransform = aes.CreateEncryptor(bytes, array))
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					memoryStream.Write(array, 0, array.Length);
					using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
					{
						using (GZipStream gzipStream = new GZipStream(cryptoStream, CompressionLevel.Fastest))
						{
							BinaryFormatter binaryFormatter = new BinaryFormatter();
							binaryFormatter.Serialize(gzipStream, value);
						}
					}
					PrilaFens.Properties.Settings.GetInstance()[key] = new string(Array.ConvertAll(memoryStream.ToArray(), x => (char)x));
				}
			}
		}
	}
	internal static T LoadFromSettings<T>(string key)
	{
		byte[] array = new byte[16];
		string text = (string)PrilaFens.Properties.Settings.GetInstance()[key];
		List<byte> list = new List<byte>();
		foreach (char value in text.ToCharArray())
		{
			list.Add(Convert.ToByte(value));
		}
		using (MemoryStream memoryStream = new MemoryStream(list.ToArray()))
		{
			memoryStream.Read(array, 0, 16);
			Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(StringDecoder.GetString(994995720), Enumerable.ToArray<byte>(Enumerable.Concat<byte>(Encoding.ASCII.GetBytes(StringDecoder.GetString(994995839)), array)));
			byte[] bytes = rfc2898DeriveBytes.GetBytes(32);
			using (Aes aes = Aes.Create())
			{
				aes.Padding = PaddingMode.PKCS7;
				using (ICryptoTransform cryptoTransform = aes.CreateDecryptor(bytes, array))
				{
					using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read))
					{
						using (GZipStream gzipStream = new GZipStream(cryptoStream, CompressionMode.Decompress))
						{
							BinaryFormatter binaryFormatter = new BinaryFormatter();
							try
							{
								object obj = binaryFormatter.Deserialize(gzipStream);
								return (T)(dynamic)obj;
							}
							catch (Exception ex)
							{
								Activation.ErrorDialog.ShowError(ex.ToString(), StringDecoder.GetString(994796480));
								throw;
							}
						}
					}
				}
			}
		}
	}
	internal static void VerifyRoundTrip(string key, object value)
	{
		byte[] array = new byte[16];
		using (RandomNumberGenerator randomNumberGenerator = new RNGCryptoServiceProvider())
		{
			randomNumberGenerator.GetBytes(array);
		}
		Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(StringDecoder.GetString(994995720), Enumerable.ToArray<byte>(Enumerable.Concat<byte>(Encoding.ASCII.GetBytes(StringDecoder.GetString(994995839)), array)));
		byte[] bytes = rfc2898DeriveBytes.GetBytes(32);
		string s = string.Empty;
		using (Aes aes = Aes.Create())
		{
			aes.Padding = PaddingMode.PKCS7;
			using (ICryptoTransform cryptoTransform = aes.CreateEncryptor(bytes, array))
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					memoryStream.Write(array, 0, array.Length);
					using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
					{
						using (GZipStream gzipStream = new GZipStream(cryptoStream, CompressionLevel.Fastest))
						{
							BinaryFormatter binaryFormatter = new BinaryFormatter();
							binaryFormatter.Serialize(gzipStream, value);
						}
					}
					byte[] buffer = memoryStream.ToArray();
					s = new string(Array.ConvertAll(buffer, x => (char)x));
				}
			}
		}
		using (MemoryStream memoryStream2 = new MemoryStream(Array.ConvertAll(s.ToCharArray(), x => (byte)x)))
		{
			byte[] array2 = new byte[16];
			memoryStream2.Read(array2, 0, 16);
			Rfc2898DeriveBytes rfc2898DeriveBytes2 = new Rfc2898DeriveBytes(StringDecoder.GetString(994995720), Enumerable.ToArray<byte>(Enumerable.Concat<byte>(Encoding.ASCII.GetBytes(StringDecoder.GetString(994995839)), array2)));
			byte[] bytes2 = rfc2898DeriveBytes2.GetBytes(32);
			using (Aes aes2 = Aes.Create())
			{
				aes2.Padding = PaddingMode.PKCS7;
				using (ICryptoTransform cryptoTransform2 = aes2.CreateDecryptor(bytes2, array2))
				{
					using (CryptoStream cryptoStream2 = new CryptoStream(memoryStream2, cryptoTransform2, CryptoStreamMode.Read))
					{
						using (GZipStream gzipStream2 = new GZipStream(cryptoStream2, CompressionMode.Decompress))
						{
							BinaryFormatter binaryFormatter2 = new BinaryFormatter();
							try
							{
								binaryFormatter2.Deserialize(gzipStream2);
							}
							catch (Exception ex)
							{
								Activation.ErrorDialog.ShowError(ex.ToString(), StringDecoder.GetString(994796480));
								throw;
							}
						}
					}
				}
			}
		}
	}
}
