/*
 * Converts an enum value to display text, using the text from an EnumText attribute on its member
 * when one is present. Otherwise it falls back to the value's ToString name.
 */
using System;

namespace PrivaLio
{
    public static class EnumHelper
    {
        public static string GetText(Enum en)
        {
            Type type = en.GetType();

            // Values with no single member name, such as combined flags ("A, B") or undefined
            // numbers, match no member, so the ToString fallback is used.
            System.Reflection.MemberInfo[] memberInfo = type.GetMember(en.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                // Only the first member and the first EnumText attribute are used, and inherited
                // attributes are skipped.
                object[] attrs = memberInfo[0].GetCustomAttributes(typeof(EnumText), false);

                if (attrs != null && attrs.Length > 0)
                    return ((EnumText)
                    attrs[0]).Text;
            }
            return en.ToString();
        }
    }

    public class EnumText : Attribute
    {
        public string Text;
        public EnumText(string text)
        {
            this.Text = text;
        }
    }
}
