/*
 * Persists an object graph to a file or byte array in a framed format and reads it back. Each
 * writer builds a 20-byte header and appends 16 random salt bytes. It then derives a 32-byte key
 * from that salt with Rfc2898DeriveBytes and writes the BinaryFormatter output of the object after
 * those 36 bytes. Every writer except WriteEncryptedFile gzip-compresses that output. The readers
 * take the same 36 bytes back and reject input whose second header byte isn't 1. They return four
 * header bytes through out parameters, then gzip-decompress the rest and deserialize it through a
 * type binder.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

using System.Security.Cryptography;



/// <summary>
/// Every method is static and none shares a field, so the methods can be called in any order.
/// </summary>
internal sealed class Serializer
    {

    /// <summary>
    /// Writes Book to DirPath as header, salt and gzip data, replacing any existing file. For
    /// example, arg1 to arg4 of 5, 7, 8 and 9 give header bytes 05 01 00 07 08 09 followed by
    /// fourteen zeros. ReadFromFile then returns type 5, arg1 7, arg2 8 and arg3 9, so the reader's
    /// out names are shifted by one from these parameters.
    /// </summary>
    internal static void SerializeToFile(string DirPath, object Book, byte arg1 = 0, byte arg2 = 0, byte arg3 = 0, byte arg4 = 0)
        {
        byte[] header = new byte[20];
        header[0] = arg1;
        // Fixed marker byte, which both readers require to be 1 before they read any further.
        header[1] = 1;
        header[2] = 0;
        header[3] = arg2;
        header[4] = arg3;
        header[5] = arg4;
        header[6] = 0;
        header[7] = 0;
        header[8] = 0;
        header[9] = 0;
        header[10] = 0;
        header[11] = 0;
        header[12] = 0;
        header[13] = 0;
        header[14] = 0;
        header[15] = 0;
        header[16] = 0;
        header[17] = 0;
        header[18] = 0;
        header[19] = 0;

        // A fresh random salt is made for each write, so writing the same object twice gives
        // different prefixes.
        byte[] salt = new byte[16];
        using (var rng = new RNGCryptoServiceProvider())
            rng.GetBytes(salt);


        Stream _Stream;
        Stream encStream;
        

        var saltbytes = Encoding.ASCII.GetBytes(StringDecoder.GetString(994995737));
        // The salt passed to the key derivation is a fixed ASCII prefix followed by the 16 random
        // bytes. The readers rebuild it in the same order from the stored salt.
        var keyGenerator = new Rfc2898DeriveBytes(StringDecoder.GetString(994995754), saltbytes.Concat(salt).ToArray());
        byte[] key = keyGenerator.GetBytes(32);
        // Appending the salt makes the uncompressed prefix 20 + 16 = 36 bytes, which is exactly
        // what the readers consume before decompressing.
        header = header.Concat(salt).ToArray();
        
       

        _Stream = new FileStream(DirPath, FileMode.Create, FileAccess.Write);
        
        try
            {
            _Stream.Write(header, 0, header.Length);
            // The gzip stream is created only after the header is written, so the 36-byte prefix
            // stays uncompressed. Disposing it at the end of the using writes the final gzip block
            // and also closes the file stream.
            encStream = new GZipStream(_Stream, CompressionLevel.Fastest);
            using (encStream)
                {
                var serializer = new BinaryFormatter();
                serializer.Serialize(encStream, Book);
                }
            }
        finally
            {
            // Releases the file even if writing the header or serializing throws. Disposing again
            // after the gzip stream already closed it has no further effect.
            _Stream.Dispose();
            }
        }

    /// <summary>
    /// Follows the same steps as SerializeToFile and produces the same format, with the same header
    /// layout and Fastest compression.
    /// </summary>
    internal static void SerializeToFileCopy(string DirPath, object Book, byte arg1 = 0, byte arg2 = 0, byte arg3 = 0, byte arg4 = 0)
        {
        byte[] header = new byte[20];
        header[0] = arg1;
        header[1] = 1;
        header[2] = 0;
        header[3] = arg2;
        header[4] = arg3;
        header[5] = arg4;
        header[6] = 0;
        header[7] = 0;
        header[8] = 0;
        header[9] = 0;
        header[10] = 0;
        header[11] = 0;
        header[12] = 0;
        header[13] = 0;
        header[14] = 0;
        header[15] = 0;
        header[16] = 0;
        header[17] = 0;
        header[18] = 0;
        header[19] = 0;

        byte[] salt = new byte[16];
        using (var rng = new RNGCryptoServiceProvider())
            rng.GetBytes(salt);


        Stream _Stream;
        Stream encStream;


        var saltbytes = Encoding.ASCII.GetBytes(StringDecoder.GetString(994995737));
        var keyGenerator = new Rfc2898DeriveBytes(StringDecoder.GetString(994995754), saltbytes.Concat(salt).ToArray());
        byte[] key = keyGenerator.GetBytes(32);
        header = header.Concat(salt).ToArray();



        _Stream = new FileStream(DirPath, FileMode.Create, FileAccess.Write);

        try
            {
            _Stream.Write(header, 0, header.Length);
            encStream = new GZipStream(_Stream, CompressionLevel.Fastest);
            using (encStream)
                {
                var serializer = new BinaryFormatter();
                serializer.Serialize(encStream, Book);
                }
            }
        finally
            {
            _Stream.Dispose();
            }
        }


    /// <summary>
    /// Builds in memory the same 36-byte prefix and gzip body that SerializeToFile writes, and
    /// returns them through data for ReadFromBytes to read. It uses the default gzip compression
    /// level rather than Fastest.
    /// </summary>
    internal static void SerializeToBytes(out byte[] data, object Book, byte arg1 = 0, byte arg2 = 0, byte arg3 = 0, byte arg4 = 0)
        {
        byte[] header = new byte[20];
        header[0] = arg1;
        header[1] = 1;
        header[2] = 0;
        header[3] = arg2;
        header[4] = arg3;
        header[5] = arg4;
        header[6] = 0;
        header[7] = 0;
        header[8] = 0;
        header[9] = 0;
        header[10] = 0;
        header[11] = 0;
        header[12] = 0;
        header[13] = 0;
        header[14] = 0;
        header[15] = 0;
        header[16] = 0;
        header[17] = 0;
        header[18] = 0;
        header[19] = 0;


        MemoryStream encStream;

        byte[] salt = new byte[16];
        using (var rng = new RNGCryptoServiceProvider())
            rng.GetBytes(salt);


        SymmetricAlgorithm cipher;
        Stream _Stream;

        var saltbytes = Encoding.ASCII.GetBytes(StringDecoder.GetString(994995737));
        var keyGenerator = new Rfc2898DeriveBytes(StringDecoder.GetString(994995754), saltbytes.Concat(salt).ToArray());
        byte[] key = keyGenerator.GetBytes(32);
        header = header.Concat(salt).ToArray();

        cipher = Aes.Create();
        using (cipher)
            {
            encStream = new MemoryStream();
            using (encStream)
                {
                
                    encStream.Write(header, 0, header.Length);
                    _Stream = new GZipStream(encStream, CompressionMode.Compress);
                try
                    {
                    var serializer = new BinaryFormatter();
                    serializer.Serialize(_Stream, Book);
                    }
                finally
                    {
                    // Disposing the gzip stream here flushes its last block and footer into
                    // encStream before ToArray runs. ToArray still returns the full contents even
                    // though this dispose also closes the MemoryStream.
                    _Stream.Dispose();
                    }


                data = encStream.ToArray();
                }


            }
        }


    /// <summary>
    /// Opens DirPath, checks and splits the header, and returns the deserialized object converted
    /// to T. type gets header byte 0, while arg1, arg2 and arg3 get bytes 3, 4 and 5, which the
    /// writers fill from their own arg2, arg3 and arg4.
    /// </summary>
    internal static T ReadFromFile<T>(string DirPath, out byte type, out byte arg1, out byte arg2, out byte arg3)
        {
        byte[] header;
        byte[] salt = new byte[16];
        Stream _Stream;

        _Stream = File.OpenRead(DirPath);
        using (_Stream)
            {
            header = new byte[20];
            _Stream.Read(header, 0, 20);
            // Only the marker byte is checked here; the other header bytes are returned as read.
            if (header[1] != 1)
                throw new Exception("The file is not suitable to open.");

            type = header[0];
            arg1 = header[3];
            arg2 = header[4];
            arg3 = header[5];

            // The position is now 20, so this reads the 16 salt bytes the writers appended and
            // leaves the stream at the start of the gzip data.
            _Stream.Read(salt, 0, 16);
            var saltbytes = Encoding.ASCII.GetBytes(StringDecoder.GetString(994995737));
            var keyGenerator = new Rfc2898DeriveBytes(StringDecoder.GetString(994995754), saltbytes.Concat(salt).ToArray());
            byte[] key = keyGenerator.GetBytes(32);



            Stream encStream = new GZipStream(_Stream, CompressionMode.Decompress);
            using (encStream)
                {
                // XPF.KnownTypesBinder is set as the formatter's binder, which maps the type names
                // in the stream to types while the object graph is rebuilt.
                IFormatter formatter = new BinaryFormatter { Binder = new XPF.KnownTypesBinder() };
                try
                    {
                    // The dynamic cast converts the result at run time. If the object can't be
                    // converted to T, that exception is caught below just like a deserialization
                    // failure.
                    return (T)(dynamic)formatter.Deserialize(encStream);
                    }
                catch (Exception ex)
                    {
                    // Shows the full exception text to the user and then passes the exception on,
                    // so callers still see the failure.
                    Activation.ErrorDialog.ShowError(ex.ToString(), "Error");
                    throw ex;
                    }
                }
            }

        }

    /// <summary>
    /// Parses an in-memory array, such as SerializeToBytes produces, the same way ReadFromFile
    /// parses a file. On failure it rethrows without showing a dialog.
    /// </summary>
    internal static T ReadFromBytes<T>(byte[] bytes, out byte type, out byte arg1, out byte arg2, out byte arg3)
        {
        byte[] header;
        byte[] salt = new byte[16];

        MemoryStream _Stream;

        _Stream = new MemoryStream(bytes);
        using (_Stream)
            {
            header = new byte[20];
            _Stream.Read(header, 0, 20);
            if (header[1] != 1)
                throw new Exception("The file is not suitable to open.");

            type = header[0];
            arg1 = header[3];
            arg2 = header[4];
            arg3 = header[5];

            _Stream.Read(salt, 0, 16);
            var saltbytes = Encoding.ASCII.GetBytes(StringDecoder.GetString(994995737));
            var keyGenerator = new Rfc2898DeriveBytes(StringDecoder.GetString(994995754), saltbytes.Concat(salt).ToArray());
            byte[] key = keyGenerator.GetBytes(32);



            SymmetricAlgorithm cipher;
            cipher = Aes.Create();
            Stream encStream = new GZipStream(_Stream, CompressionMode.Decompress);
            using (cipher)
            using (encStream)
                {
                IFormatter formatter = new BinaryFormatter { Binder = new XPF.KnownTypesBinder() };
                try
                    {
                    return (T)(dynamic)formatter.Deserialize(encStream);
                    }
                catch (Exception ex)
                    {
                    throw ex;
                    }
                }
            }

        }


    /// <summary>
    /// Writes the same 36-byte prefix to DirPath, followed by the BinaryFormatter output written
    /// straight to the file stream with no gzip layer. The AES algorithm and the encryptor built
    /// from the derived key are disposed once the file is closed.
    /// </summary>
    internal static void WriteEncryptedFile(string DirPath, object Book, byte arg1 = 0, byte arg2 = 0, byte arg3 = 0, byte arg4 = 0)
        {
        byte[] header = new byte[20];
        header[0] = arg1;
        header[1] = 1;
        header[2] = 0;
        header[3] = arg2;
        header[4] = arg3;
        header[5] = arg4;
        header[6] = 0;
        header[7] = 0;
        header[8] = 0;
        header[9] = 0;
        header[10] = 0;
        header[11] = 0;
        header[12] = 0;
        header[13] = 0;
        header[14] = 0;
        header[15] = 0;
        header[16] = 0;
        header[17] = 0;
        header[18] = 0;
        header[19] = 0;

        byte[] salt = new byte[16];
        using (var rng = new RNGCryptoServiceProvider())
            rng.GetBytes(salt);


        Stream _Stream;
        SymmetricAlgorithm cipher;


        var saltbytes = Encoding.ASCII.GetBytes(StringDecoder.GetString(994995737));
        var keyGenerator = new Rfc2898DeriveBytes(StringDecoder.GetString(994995754), saltbytes.Concat(salt).ToArray());
        byte[] key = keyGenerator.GetBytes(32);
        header = header.Concat(salt).ToArray();
        cipher = Aes.Create();
        // The 32-byte key selects AES-256, and the 16 salt bytes fill the 16-byte IV that the AES
        // block size requires.
        var encryptor = cipher.CreateEncryptor(key, salt);
        using (cipher)
        using (encryptor)
            {
            _Stream = new FileStream(DirPath, FileMode.Create, FileAccess.Write);
            try
                {
                _Stream.Write(header, 0, header.Length);

                var serializer = new BinaryFormatter();
                serializer.Serialize(_Stream, Book);
                }
            finally
                {
                // Closes the file whether or not serialization throws. Because FileMode.Create
                // emptied the file on open, a failure leaves only what was written before it.
                _Stream.Dispose();
                }
            }
        }


    }
