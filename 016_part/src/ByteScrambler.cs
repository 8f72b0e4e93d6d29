/// <summary>
/// Decrypts data in place and returns the same array, so key needs at least three bytes. Each byte
/// is XORed with key[1], the previous encrypted byte plus 3, and one byte of a generator seeded
/// from key[0], key[2] and the length. Each generator step feeds two bytes.
/// </summary>
internal static class ByteScrambler
{
    public static byte[] DecryptBytes(byte[] key, byte[] data)
    {
        byte keyByte = key[1];
        int length = data.Length;
        byte previous = (byte)((length + 11) ^ (keyByte + 7));

        unchecked
        {
            uint state = (key[0] | (uint)key[2] << 8) + ((uint)previous << 3);
            ushort random = 0;
            for (int i = 0; i < length; i++)
            {
                if ((i & 1) == 0)
                {
                    state = state * 214013u + 2531011u;
                    random = (ushort)(state >> 16);
                }
                byte mask = (byte)random;
                random >>= 8;
                byte current = data[i];
                data[i] = (byte)(current ^ keyByte ^ (previous + 3) ^ mask);
                previous = current;
            }
        }
        return data;
    }
}
