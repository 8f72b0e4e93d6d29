using System;

using PMSERVICELib;

namespace ProfilePreload
{
    public class SecretManagerWrap : SecretManagerClass
    {
        public int CustomLoad(String FileName)
        {
            object[] args = new Object[] { FileName };

            int iResult = (int)this.GetType().InvokeMember(
                "CustomLoad",
                System.Reflection.BindingFlags.InvokeMethod,
                null,
                this,
                args);

            return iResult;
        }

        public String GetSidByLogin(String FileName)
        {
            object[] args = new Object[] { FileName };

            String strResult = (String)this.GetType().InvokeMember(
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
            bool bResult = (bool)this.GetType().InvokeMember(
                "IsSecretExist",
                System.Reflection.BindingFlags.InvokeMethod,
                null,
                this,
                args);

            return bResult;
        }

        public void SetSecretPreloadAspNet(String strSID, String strQ, String strA, bool Checked)
        {
            object[] args =
            {
                    strSID,
                    strQ,
                    strA,
                    Checked
                };
            this.GetType().InvokeMember(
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
            this.GetType().InvokeMember(
                "SetVerEmail",
                System.Reflection.BindingFlags.InvokeMethod,
                null,
                this,
                args);
        }

        public new ISettings Settings
        {
            get
            {
                ISettings retVal = (ISettings)this.GetType().InvokeMember("Settings", System.Reflection.BindingFlags.GetProperty, null, this, new Object[] { });
                return retVal;
            }
        }

        public bool UseEmailVerification()
        {
            bool retVal = (bool)this.GetType().InvokeMember("UseEmailVerification", System.Reflection.BindingFlags.InvokeMethod, null, this, new Object[] { });
            return retVal;
        }

    }

}
