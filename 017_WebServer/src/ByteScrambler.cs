/// <summary>
/// Each data byte is XORed in place with key[1], the previous input byte plus 3, and one byte of a
/// 16-bit value. A linear congruential generator seeded from key[0], key[2] and the length
/// refreshes that value every second byte.
/// </summary>
internal static class ByteScrambler
{
    public static byte[] ApplyKeystream(byte[] key, byte[] data)
    {
        byte seed = key[1];
        int length = data.Length;
        byte previous = (byte)(length + 11 ^ seed + 7);
        uint state = (key[0] | (uint)key[2] << 8) + ((uint)previous << 3);
        ushort bits = 0;

        for (int index = 0; index < length; index++)
        {
            if ((index & 1) == 0)
            {
                state = state * 214013u + 2531011u;
                bits = (ushort)(state >> 16);
            }
            byte current = (byte)bits;
            bits >>= 8;
            byte original = data[index];
            data[index] = (byte)(original ^ seed ^ previous + 3 ^ current);
            previous = original;
        }

        return data;
    }
}
