/*
 * Decodes strings by numeric id from an embedded resource stream, then interns and caches each
 * result. The first call opens the stream and reads a header that gives either one shared key or
 * per-record key lengths. Each lookup then seeks to its record, reads key, length and bytes, and
 * passes them through ByteScrambler.DecryptBytes and an optional public-key-token mask. Until
 * every string is cached, all access is serialized by locking the cache.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Runtime.CompilerServices;

internal static class StringResources {
    private static BinaryReader s_reader;
    private static byte[] s_key;
    private static short s_keyLength;
    private static bool s_hexMode;
    private static byte[] s_publicKeyToken;
    private static bool s_allLoaded;
    /// <summary>
    /// Capacity 47 matches the count at which the reader is released and lookups stop taking the
    /// lock.
    /// </summary>
    private static readonly Dictionary<int, string> s_cache = new Dictionary<int, string>(47);

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string DecodeString(int id) {
        string result;
        // Once all 47 strings are cached, lookups skip the lock, and an id that is not in the
        // cache returns null.
        if (s_allLoaded)
        {
            s_cache.TryGetValue(id, out result);
            return result;
        }
        lock (s_cache)
        {
            if (s_cache.TryGetValue(id, out result))
            {
                return result;
            }
            if (s_reader == null)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                s_hexMode = false;
                s_reader = new BinaryReader(assembly.GetManifestResourceStream("\u2002\u2001\u2008\u200B\u2000\u2001\u2002\u2000\u2004\u200B\u2004\u2003"));
                // A nonzero decoded header is the length of one shared key. Zero means a key
                // length follows, and a length of -1 makes each record carry its own.
                short header = (short)(s_reader.ReadInt16() ^ -29350);
                if (header == 0)
                {
                    s_keyLength = (short)(s_reader.ReadInt16() ^ 816);
                }
                else
                {
                    s_key = s_reader.ReadBytes(header);
                }
                s_publicKeyToken = assembly.GetName().GetPublicKeyToken();
                // An unsigned assembly's empty token becomes null, which turns off the token mask
                // below.
                if (s_publicKeyToken != null && s_publicKeyToken.Length == 0)
                {
                    s_publicKeyToken = null;
                }
            }
            // XORing the id with a constant gives the record's byte offset, so an id equal to that
            // constant maps to offset 0.
            int offset = id ^ -2114645771;
            s_reader.BaseStream.Position = offset;
            byte[] key;
            if (s_key != null)
            {
                key = s_key;
            }
            else
            {
                short keyLength = s_keyLength == -1 ? (short)(s_reader.ReadInt16() ^ -2021 ^ offset) : s_keyLength;
                key = keyLength == 0 ? null : s_reader.ReadBytes(keyLength);
            }
            int length = s_reader.ReadInt32() ^ offset ^ 1068053095;
            // The top bit flags one byte per character. For example, a decoded 0x80000006 gives
            // six single-byte characters, while 6 without the flag gives three UTF-16 characters.
            bool isAnsi = (length & int.MinValue) != 0;
            if (isAnsi)
            {
                length &= int.MaxValue;
            }
            byte[] buffer = ByteScrambler.DecryptBytes(key, s_reader.ReadBytes(length));
            if ((s_publicKeyToken != null) != s_hexMode)
            {
                for (int i = 0; i < length; i++)
                {
                    byte tokenByte = s_publicKeyToken[i & 7];
                    // Rotates the token byte left by three bits, so 0x81 becomes 0x0C, cycling
                    // through the first eight token bytes.
                    tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
                    buffer[i] = (byte)(buffer[i] ^ tokenByte);
                }
            }
            if (isAnsi && !s_hexMode)
            {
                char[] chars = new char[length];
                for (int i = 0; i < length; i++)
                {
                    chars[i] = (char)buffer[i];
                }
                result = new string(chars);
            }
            else
            {
                result = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
            }
            if (s_hexMode)
            {
                result = ((id + length) ^ 936568).ToString("X");
            }
            result = string.Intern(result);
            s_cache.Add(id, result);
            // At 47 entries the reader, key and token are released and s_allLoaded is set, so
            // later calls never reach the stream.
            if (s_cache.Count == 47)
            {
                s_reader.Close();
                s_reader = null;
                s_publicKeyToken = null;
                s_key = null;
                s_allLoaded = true;
            }
            return result;
        }
    }
}
