using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace PrivaLio
{
    /// <summary>
    /// Keeps one secret (a password, credentials) under a key name. Windows keeps such secrets as LSA
    /// private data, which Mono lacks; here each key is a registry value under
    /// HKEY_CURRENT_USER\Software\PrivaLio\PrivateData, protected with ProtectedData for the current
    /// user (which Mono implements), so it reads back on Windows and on Mono alike.
    /// </summary>
    public class LSA_Utils
    {
        private const string StoreKey = @"Software\PrivaLio\PrivateData";
        private readonly string keyName;

        public LSA_Utils(string key)
        {
            keyName = key;
        }

        /// <summary>
        /// The stored secret; empty when nothing is stored under the key.
        /// </summary>
        public string ReadPrivateData()
        {
            using (RegistryKey store = Registry.CurrentUser.OpenSubKey(StoreKey, false))
            {
                string stored = store == null ? null : store.GetValue(keyName) as string;
                if (string.IsNullOrEmpty(stored))
                    return string.Empty;
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
        }

        /// <summary>
        /// Stores the secret under the key; null or empty removes it.
        /// </summary>
        public void SavePrivateData(string data)
        {
            using (RegistryKey store = Registry.CurrentUser.CreateSubKey(StoreKey))
            {
                if (string.IsNullOrEmpty(data))
                {
                    store.DeleteValue(keyName, false);
                    return;
                }
                byte[] protectedData = ProtectedData.Protect(Encoding.UTF8.GetBytes(data), null, DataProtectionScope.CurrentUser);
                store.SetValue(keyName, Convert.ToBase64String(protectedData));
            }
        }
    }
}
