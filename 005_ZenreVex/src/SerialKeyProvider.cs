/*
 * Keeps the serial key as a lazily loaded static value backed by an encrypted file. The getter
 * reads the file on first use, SetSerialKey caches a key and writes it out, and ClearKey deletes
 * the file and resets the cache.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using ClientServerCommon;
using Common;

namespace ZenreVex
{
    public class SerialKeyProvider
    {
        public static Guid? _serialKey;
        private const string serialKeyFileName = "appoptions";
        // placeholder values, the real key and IV are supplied separately
        private static byte[] Key = new byte[16];
        private static byte[] IV = new byte[16];


        public static Guid? SerialKey {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // A missing file leaves the cache null, so every later get tries the disk again
                // until a key appears.
                if (_serialKey == null)
                {
                    _serialKey = ReadKey(serialKeyFileName);
                }
                return _serialKey;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _serialKey = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetSerialKey(Guid key, string fileName = serialKeyFileName)
        {
            SerialKey = key;
            var fs = File.Create(fileName);
            try
            {
                // The key is written as its UTF-16 text, encrypted; ReadKey undoes these steps in
                // reverse order with the same Key and IV.
                var bytes = SymmetricCryptHelper.Encrypt(System.Text.Encoding.Unicode.GetBytes(key.ToString()), Key, IV);
                fs.Write(bytes, 0, bytes.Length);
            }
            finally
            {
                fs.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Guid? ReadKey(string fileName = serialKeyFileName)
        {
            if (!File.Exists(fileName))
                return null;
            using (FileStream fs = File.OpenRead(fileName))
            {
                var content = fs.ReadBytesByChunks(1024, Int32.MaxValue);
                // Guid.Parse throws a FormatException if the decrypted text is not a GUID, so a
                // damaged file fails here instead of yielding null.
                return Guid.Parse(System.Text.Encoding.Unicode.GetString(SymmetricCryptHelper.Decrypt(content, Key, IV)));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearKey()
        {
            FileHelper.RemoveIfExists(serialKeyFileName);
            SerialKey = null;
        }
    }
}
