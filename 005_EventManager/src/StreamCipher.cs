/// <summary>
/// Transforms the data array in place and returns it: each byte is XORed with key[1], a keystream
/// byte and the previous input byte plus 3. The keystream comes from a linear congruential
/// generator seeded from key[0], key[2] and the length.
/// </summary>
internal static class StreamCipher
{
    public static byte[] ApplyKeystream(byte[] key, byte[] data)
    {
        byte password = key[1];
        int length = data.Length;
        byte previous = (byte)(length + 11 ^ password + 7);
        uint seed = unchecked((uint)key[0] | ((uint)key[2] << 8)) + (uint)((uint)previous << 3);
        ushort random = 0;
        for (int i = 0; i < length; i++)
        {
            if ((i & 1) == 0)
            {
                seed = unchecked(seed * 214013 + 2531011);
                random = unchecked((ushort)(seed >> 16));
            }
            byte keyByte = (byte)random;
            random >>= 8;
            byte encrypted = data[i];
            data[i] = (byte)(encrypted ^ password ^ previous + 3 ^ keyByte);
            previous = encrypted;
        }
        return data;
    }
}
