using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The cipher of the stored activation's name and code: AES with a key derived from the given key text and a
/// random salt, the salt written first, all as base-64 text. Decrypt gives null for text it can't read.
/// </summary>
internal static class LicenseCipher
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
