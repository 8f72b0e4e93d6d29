using System;
using System.Reflection;

namespace PrivaLio
{
    /// <summary>
    /// Converts directory object names through the ADSI NameTranslate object (a COM server of
    /// Windows). Error holds the message of the last conversion that failed and is empty after one
    /// that succeeded.
    /// </summary>
    public static class NameTranslate
    {
        // IADsNameTranslate constants: ADS_NAME_INITTYPE_GC, ADS_NAME_TYPE_1779 (distinguished
        // name) and ADS_NAME_TYPE_CANONICAL.
        private const int InitTypeGlobalCatalog = 3;
        private const int TypeDistinguished = 1;
        private const int TypeCanonical = 2;

        public static string Error = string.Empty;

        /// <summary>
        /// "corp.example.com/Sales/East" gives "OU=East,OU=Sales,DC=corp,DC=example,DC=com";
        /// an empty string when the name cannot be translated.
        /// </summary>
        public static string ConvertCanonicalToDistinguished(string canonicalName)
        {
            Error = string.Empty;
            try
            {
                Type type = Type.GetTypeFromProgID("NameTranslate");
                if (type == null)
                    throw new NotSupportedException("The NameTranslate object is not registered on this computer.");
                object translator = Activator.CreateInstance(type);
                type.InvokeMember("Init", BindingFlags.InvokeMethod, null, translator, new object[] { InitTypeGlobalCatalog, string.Empty });
                type.InvokeMember("Set", BindingFlags.InvokeMethod, null, translator, new object[] { TypeCanonical, canonicalName });
                return (string)type.InvokeMember("Get", BindingFlags.InvokeMethod, null, translator, new object[] { TypeDistinguished });
            }
            catch (Exception e)
            {
                Error = (e is TargetInvocationException && e.InnerException != null) ? e.InnerException.Message : e.Message;
                return string.Empty;
            }
        }
    }
}
