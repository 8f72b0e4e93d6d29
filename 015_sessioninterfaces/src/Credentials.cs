/*
 * Holds a login, a password and a use-credentials flag; XML serialization skips the plain Password
 * and stores CryptedPassword in its place.
 */
using System;
using System.Xml.Serialization;
using PrivaLio;

namespace sessioninterfaces
{
    public class Credentials
    {
        #region Variables
        private string _login = string.Empty;
        private string _password = string.Empty;
        private bool _useCreds;
        #endregion

        public Credentials()
        {}

        public string Login
        {
            get { return _login; }
            set { _login = value; }
        }

        [XmlIgnore]
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public bool UseCreds
        {
            get { return _useCreds; }
            set { _useCreds = value; }
        }

        /// <summary>
        /// Reading encodes the current password with AD_Utils.EncodeString; writing decodes through
        /// DecodeString, and any exception there sets the password to empty instead of propagating,
        /// so an unreadable stored value loads as no password.
        /// </summary>
        public string CryptedPassword
        {
            get { return AD_Utils.EncodeString(_password); }
            set
            {
                try
                {
                    _password = AD_Utils.DecodeString(value);
                }
                catch
                {
                    _password = String.Empty;
                }
            }
        }
    }
}
