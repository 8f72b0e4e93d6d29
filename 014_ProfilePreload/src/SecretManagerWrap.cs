/*
 * Exposes members of the interop class SecretManagerClass through late-bound calls. Each wrapper
 * packs its arguments into an object array in parameter order, asks reflection to invoke the
 * member of that name on this same object, and casts the result to the expected type. The page
 * code creates a new instance where it needs one and calls GetSidByLogin, IsSecretExist,
 * SetSecretPreloadAspNet, SetVerEmail, UseEmailVerification and CustomLoad through it.
 */
using System;

using PMSERVICELib;

namespace ProfilePreload
{
    public class SecretManagerWrap : SecretManagerClass
    {
        /// <summary>
        /// Hands a file path to the COM member. The page shows the returned number as the OK count
        /// of a binary upload.
        /// </summary>
        public int CustomLoad(String FileName)
        {
            object[] args = new Object[] { FileName };

            int iResult = (int)typeof(SecretManagerClass).InvokeMember(
                "CustomLoad",
                System.Reflection.BindingFlags.InvokeMethod,
                null,
                this,
                args);

            return iResult;
        }

        /// <summary>
        /// Despite the parameter name, the page passes an account login here and gets back the SID
        /// string that the other calls take.
        /// </summary>
        public String GetSidByLogin(String FileName)
        {
            object[] args = new Object[] { FileName };

            String strResult = (String)typeof(SecretManagerClass).InvokeMember(
                "GetSidByLogin",
                System.Reflection.BindingFlags.InvokeMethod,
                null,
                this,
                args);

            return strResult;
        }

        public bool IsSecretExist(String strSID)
        {
            object[] args = new Object[] { strSID };
            bool bResult = (bool)typeof(SecretManagerClass).InvokeMember(
                "IsSecretExist",
                System.Reflection.BindingFlags.InvokeMethod,
                null,
                this,
                args);

            return bResult;
        }

        /// <summary>
        /// Argument order must match the COM member: SID, questions, answers, then the flag the
        /// page takes from its expire checkbox.
        /// </summary>
        public void SetSecretPreloadAspNet(String strSID, String strQ, String strA, bool Checked)
        {
            object[] args =
            {
                    strSID,
                    strQ,
                    strA,
                    Checked
                };
            typeof(SecretManagerClass).InvokeMember(
                "SetSecretPreloadAspNet",
                System.Reflection.BindingFlags.InvokeMethod,
                null,
                this,
                args);
        }

        public void SetVerEmail(String strSID, String StrEmail)
        {
            object[] args =
            {
                strSID,
                StrEmail
            };
            typeof(SecretManagerClass).InvokeMember(
                "SetVerEmail",
                System.Reflection.BindingFlags.InvokeMethod,
                null,
                this,
                args);
        }

        /// <summary>
        /// The new modifier hides the inherited Settings property, so reads through this type go
        /// through a GetProperty invocation instead.
        /// </summary>
        public new ISettings Settings
        {
            get
            {
                ISettings retVal = (ISettings)typeof(SecretManagerClass).InvokeMember("Settings", System.Reflection.BindingFlags.GetProperty, null, this, new Object[] { });
                return retVal;
            }
        }

        public bool UseEmailVerification()
        {
            bool retVal = (bool)typeof(SecretManagerClass).InvokeMember("UseEmailVerification", System.Reflection.BindingFlags.InvokeMethod, null, this, new Object[] { });
            return retVal;
        }

    }

}
