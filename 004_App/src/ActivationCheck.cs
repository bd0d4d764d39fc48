using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Numerics;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// The program's own activation check, run at the start of the helper programs (004 StartupApp, 005 ExportApplication).
/// It reads the activation the main program stores when it activates (its activation window: the name and the
/// activation code, each encrypted, in the Serializer file under the common application data) and checks the code
/// the way that window does: the code's groups must hold the machine's hash, the serial's two parts and the
/// check digits. With nothing stored, or anything unreadable, it says no.
/// </summary>
internal static class ActivationCheck
{
    internal static bool IsActivated()
    {
        try
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringDecoder.GetString(994812571);
            if (!File.Exists(path))
                return false;

            ValueTuple<string, string> stored = ReadStored(path);
            string code = LicenseCipher.Decrypt(stored.Item2, StringDecoder.GetString(994812604));
            if (code == null || !BigInteger.TryParse(code, out BigInteger activationCode))
                return false;

            return Check(activationCode, MachineId(), StringDecoder.GetString(994813125));
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// The activation window's rule: the code's last group is the machine's hash, its 13th and 14th groups the two
    /// parts of the serial, its second group 1 and its first group the last two digits of the machine's hash.
    /// </summary>
    internal static bool Check(BigInteger activationCode, string machineId, string serial)
    {
        if (string.IsNullOrEmpty(machineId))
            return false;

        string serialDigits = new string(serial.Where(char.IsNumber).ToArray());
        if (serialDigits.Length < 11)
            return false;
        uint serialHead = Convert.ToUInt32(serialDigits.Substring(1, 5));
        uint serialTail = Convert.ToUInt32(serialDigits.Substring(6, 5));

        uint machineHash = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(machineId));
        uint[] groups = BigNumberCodec.SplitIntoGroups(activationCode, new int[] { 2, 1, 1, 2, 2, 2, 2, 1, 1, 1, 1, 2, 5, 5, 8 });
        uint[] checkDigits = BigNumberCodec.SplitIntoGroups(groups[14], new int[] { 6, 2 });

        return checkDigits[1] == groups[0] && groups[1] == 1 && groups[12] == serialHead && groups[13] == serialTail && groups[14] == machineHash;
    }

    /// <summary>
    /// Reads the file as the main program's Serializer writes it: a 20-byte header whose second byte is 1, a 16-byte
    /// salt, then the value compressed with GZip and serialized with BinaryFormatter.
    /// </summary>
    private static ValueTuple<string, string> ReadStored(string path)
    {
        using (FileStream stream = File.OpenRead(path))
        {
            var header = new byte[36];
            if (stream.Read(header, 0, header.Length) != header.Length || header[1] != 1)
                throw new InvalidDataException();
            using (var gzip = new GZipStream(stream, CompressionMode.Decompress))
                return (ValueTuple<string, string>)new BinaryFormatter().Deserialize(gzip);
        }
    }

    /// <summary>
    /// The machine's id as the activation window reads it: the values of one property of the objects a system query
    /// returns, joined.
    /// </summary>
    private static string MachineId()
    {
        string id = string.Empty;
        using (var searcher = new ManagementObjectSearcher(new string(StringDecoder.GetString(994812617).Reverse().ToArray())))
        {
            foreach (ManagementBaseObject o in searcher.Get())
                id += o[new string(StringDecoder.GetString(994812645).Reverse().ToArray())].ToString();
        }
        return id;
    }
}
