/*
 * Returns strings by integer id, reading them on demand from an embedded resource stream,
 * unscrambling them and caching each result. The first call opens the stream and reads a header.
 * That header picks one of three key setups: one shared key, a fixed key length, or a length
 * stored per record. The id, XORed with a constant, gives the stream offset of its record. The
 * payload goes through ByteScrambler and, when the assembly has a public key token, a token mask.
 * Once the cache holds 164 strings, the stream and keys are released and later calls skip the
 * lock.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class StringResolver
{
    private const int EntryCount = 164;

    private static readonly Dictionary<int, string> s_cache = new Dictionary<int, string>(EntryCount);
    private static BinaryReader s_reader;
    private static byte[] s_sharedKey;
    private static short s_keyLength;
    private static byte[] s_publicKeyToken;
    private static bool s_complete;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string Resolve(int id)
    {
        string value;
        // After completion, an id not in the cache returns null.
        if (s_complete)
        {
            s_cache.TryGetValue(id, out value);
            return value;
        }

        lock (s_cache)
        {
            // The check is repeated under the lock because another thread may have added the id
            // meanwhile.
            if (s_cache.TryGetValue(id, out value))
                return value;

            if (s_reader == null)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                s_reader = new BinaryReader(assembly.GetManifestResourceStream("\u2003\u2004\u2000\u2003\u2002\u2007\u2004\u2004\u200B\u2003\u200B\u2001\u2005"));
                short keyHeader = (short)(s_reader.ReadInt16() ^ -30833);
                // A zero header means a key length follows. When that length decodes to -1, each
                // record carries its own length.
                if (keyHeader == 0)
                    s_keyLength = (short)(s_reader.ReadInt16() ^ 16219);
                else
                    s_sharedKey = s_reader.ReadBytes(keyHeader);

                s_publicKeyToken = assembly.GetName().GetPublicKeyToken();
                // An empty token counts as none, so the mask step is skipped.
                if (s_publicKeyToken != null && s_publicKeyToken.Length == 0)
                    s_publicKeyToken = null;
            }

            int position = id ^ -1679456123;
            s_reader.BaseStream.Position = position;

            byte[] key;
            if (s_sharedKey != null)
            {
                key = s_sharedKey;
            }
            else
            {
                short keyLength = s_keyLength == -1 ? (short)(s_reader.ReadInt16() ^ -32452 ^ position) : s_keyLength;
                key = keyLength == 0 ? null : s_reader.ReadBytes(keyLength);
            }

            int length = s_reader.ReadInt32() ^ position ^ 37070047;
            // The top bit marks one-byte characters. For example, 0x80000005 becomes 5 bytes and 5
            // chars; otherwise the bytes decode as UTF-16.
            bool isNarrow = (length & int.MinValue) != 0;
            if (isNarrow)
                length &= int.MaxValue;

            byte[] data = ByteScrambler.ApplyKeystream(key, s_reader.ReadBytes(length));

            if (s_publicKeyToken != null)
            {
                for (int index = 0; index < length; index++)
                {
                    byte mask = s_publicKeyToken[index & 7];
                    // The token byte, cycling over 8 bytes, is rotated left by 3; for example,
                    // 0x81 gives (0x408 | 0x04) cast to byte, which is 0x0C.
                    mask = (byte)(mask << 3 | mask >> 5);
                    data[index] = (byte)(data[index] ^ mask);
                }
            }

            if (isNarrow)
            {
                char[] chars = new char[length];
                for (int index = 0; index < length; index++)
                    chars[index] = (char)data[index];
                value = new string(chars);
            }
            else
            {
                value = Encoding.Unicode.GetString(data, 0, data.Length);
            }

            // Interning makes equal results share one instance.
            value = string.Intern(value);
            s_cache.Add(id, value);

            if (s_cache.Count == EntryCount)
            {
                s_reader.Close();
                s_reader = null;
                s_publicKeyToken = null;
                s_sharedKey = null;
                s_complete = true;
            }

            return value;
        }
    }
}
