/*
 * Stores one object as a single password-protected zip entry and reads it back. SaveToZip
 * binary-serializes the object into memory and writes the archive over the path; LoadFromZip
 * extracts the first entry and deserializes it through XPF.KnownTypesBinder. Both methods set the
 * same password value.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using App.Views;
using Ionic.Zip;

internal sealed class ZipSerializer
{
	internal static void SaveToZip(string path, string name, object obj)
	{
		FileInfo fileInfo = new FileInfo(path);
		// The parent folder must exist before FileMode.Create can open the file.
		bool flag = !fileInfo.Directory.Exists;
		if (flag)
		{
			fileInfo.Directory.Create();
		}
		using (ZipFile zipFile = new ZipFile())
		{
			MemoryStream memoryStream = new MemoryStream();
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			try
			{
				binaryFormatter.Serialize(memoryStream, obj);
				// Rewinds so the entry reads the serialized bytes from the start.
				memoryStream.Seek(0L, SeekOrigin.Begin);
				zipFile.CompressionLevel = Ionic.Zlib.CompressionLevel.Level6;
				zipFile.Password = StringDecoder.GetString(994995933);
				ZipEntry zipEntry = zipFile.AddEntry(name, memoryStream);
				zipEntry.Comment = StringDecoder.GetString(994995943);
				zipFile.Comment = string.Format(StringDecoder.GetString(994995864), Array.Empty<object>());
				using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
				{
					zipFile.Save(fileStream);
				}
			}
			finally
			{
				// Disposal waits until after Save, which reads this stream.
				memoryStream.Dispose();
			}
		}
	}

	internal static T LoadFromZip<T>(string path, out string entryName)
	{
		MemoryStream memoryStream = new MemoryStream();
		T result;
		try
		{
			using (ZipFile zipFile = ZipFile.Read(path))
			{
				zipFile.Password = StringDecoder.GetString(994995933);
				// Only the first entry is read; an empty archive makes First throw.
				zipFile.First<ZipEntry>().Extract(memoryStream);
				entryName = zipFile.First<ZipEntry>().FileName;
				BinaryFormatter binaryFormatter = new BinaryFormatter { Binder = new XPF.KnownTypesBinder() };
				try
				{
					memoryStream.Seek(0L, SeekOrigin.Begin);
					object obj = binaryFormatter.Deserialize(memoryStream);
					result = (T)((dynamic)obj);
				}
				catch (Exception ex)
				{
					Activation.ErrorDialog.ShowError(ex.ToString(), StringDecoder.GetString(994796480));
					// Rethrows after showing the error so callers still see the failure.
					throw;
				}
			}
		}
		finally
		{
			memoryStream.Dispose();
		}
		return result;
	}
}
