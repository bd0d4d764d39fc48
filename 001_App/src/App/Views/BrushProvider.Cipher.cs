using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace App.Views
{
    /// <summary>
    /// The activation's cipher (the activation windows' Encrypt/Decrypt): it hides the machine id while a window is
    /// open and the stored name and activation code. AES with a key derived from the given key text and a random
    /// salt, the salt written first, all as base-64 text. Decrypt gives null for text it can't read.
    /// The first commit holds no body for it, so it is written from its callers. The licence gate (LicenseGate.cs)
    /// reads the stored activation with it; the helper programs 004 and 005 link this file and that one.
    /// </summary>
    internal sealed partial class BrushProvider
    {
        internal static string Encrypt(string text, string key)
        {
            byte[] salt = new byte[16];
            using (var rng = new RNGCryptoServiceProvider())
                rng.GetBytes(salt);

            using (Aes aes = Aes.Create())
            using (var derive = new Rfc2898DeriveBytes(key, salt))
            using (var output = new MemoryStream())
            {
                output.Write(salt, 0, salt.Length);
                using (var crypto = new CryptoStream(output, aes.CreateEncryptor(derive.GetBytes(32), salt), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    crypto.Write(plain, 0, plain.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        internal static string Decrypt(string text, string key)
        {
            try
            {
                byte[] data = Convert.FromBase64String(text);
                if (data.Length <= 16)
                    return null;
                byte[] salt = new byte[16];
                Array.Copy(data, salt, 16);

                using (Aes aes = Aes.Create())
                using (var derive = new Rfc2898DeriveBytes(key, salt))
                using (var input = new MemoryStream(data, 16, data.Length - 16))
                using (var crypto = new CryptoStream(input, aes.CreateDecryptor(derive.GetBytes(32), salt), CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
