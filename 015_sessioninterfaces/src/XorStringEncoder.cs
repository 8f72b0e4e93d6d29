/*
 * Converts strings to and from a reversible text form. Encode XORs each UTF-16 char with a fixed
 * mask, encodes the result as UTF-8 and then as Base64; Decode runs the same steps in reverse.
 * Null and empty input both give an empty string.
 */
using System;
using System.Text;
using System.Xml.Serialization;
namespace sessioninterfaces
{
	public static class XorStringEncoder
	{
		/// <summary>
		/// XOR with the same mask twice restores the char. For example, 'A' (65) becomes 65 ^ 45 =
		/// 108 ('l'), and 108 ^ 45 gives 65 back.
		/// </summary>
		private static readonly byte XorMask = 45;
        public static string Encode(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            char[] chars = str.ToCharArray();
            chars = processStr(chars);
            byte[] encodedBytes = Encoding.UTF8.GetBytes(chars);
            return Convert.ToBase64String(encodedBytes);
        }
       
        public static string Decode(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            // Convert.FromBase64String throws FormatException if the input is not valid Base64.
            byte[] encodedBytes = Convert.FromBase64String(str);
            char[] chars = processStr(Encoding.UTF8.GetChars(encodedBytes));
            string res = new string(chars);
            return res;
        }

        /// <summary>
        /// Changes the array in place and returns it; Encode passes a copy made by ToCharArray.
        /// </summary>
        private static char[] processStr( char[] chars )
        {
            for (int i = 0; i < chars.Length; i++)
				chars[i] = Convert.ToChar(chars[i] ^ XorStringEncoder.XorMask);
            return chars;
        }
	}
}
