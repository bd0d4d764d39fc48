using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Numerics;
using System.Runtime.Serialization.Formatters.Binary;
using App.Views;

/// <summary>
/// The program's own activation check, run at the start (PrilaFensApplication.Main) and by the editing commands
/// (RegionBuilder2.IsActivated); the helper programs 004 (StartupGate) and 005 (StartupGuard) link this file.
/// It reads the activation the activation windows store (CreatedValue.CheckOTP, LicenseWindow: the name and the
/// activation code, each encrypted with BrushProvider, in the Serializer file under the common application data)
/// and checks the code the way those windows do before they store it. With nothing stored, or anything unreadable,
/// it says no. It makes no key and opens no window: without activation the program ends.
/// </summary>
internal static class LicenseGate
{
    internal static bool IsActivated()
    {
        try
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringDecoder.GetString(994812571);
            if (!File.Exists(path))
                return false;

            ValueTuple<string, string> stored = ReadStored(path);
            string code = BrushProvider.Decrypt(stored.Item2, StringDecoder.GetString(994812604));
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
    /// The activation windows' rule: the code's last group is the machine's hash, its 13th and 14th groups the two
    /// parts of the serial, its second group 1 and its first group the last two digits of the machine's hash.
    /// </summary>
    internal static bool Check(BigInteger activationCode, string machineId, string serial)
    {
        if (string.IsNullOrEmpty(machineId) || serial == null)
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
    /// Reads the file as Serializer.SerializeToFile writes it: a 20-byte header whose second byte is 1, a 16-byte
    /// salt, then the value compressed with GZip and serialized with BinaryFormatter. (Serializer.ReadFromFile reads
    /// the same but shows an error window, which the helper programs don't have.)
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
    /// The machine's id as the activation windows read it: the values of one property of the objects a system query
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
