using System;
using System.ComponentModel;
using Microsoft.Win32;

namespace PrivaLio
{
    /// <summary>
    /// Opens a registry key for reading with the given access rights; KEY_WOW64_64KEY asks for the
    /// 64-bit view, so a 32-bit process reads the key a 64-bit process sees. When the key can't be
    /// opened, OpenedKey is null and ErrorCode/ErrorMessage tell why (2: the key does not exist).
    /// </summary>
    public class RegistryX64
    {
        [Flags]
        public enum ACCESS_REGISTRY
        {
            KEY_QUERY_VALUE = 0x0001,
            KEY_ENUMERATE_SUB_KEYS = 0x0008,
            KEY_NOTIFY = 0x0010,
            KEY_WOW64_64KEY = 0x0100,
            READ_CONTROL = 0x20000
        }

        private const int ERROR_FILE_NOT_FOUND = 2;
        private const int ERROR_ACCESS_DENIED = 5;

        public RegistryKey OpenedKey;
        public int ErrorCode;
        public string ErrorMessage = string.Empty;

        public RegistryX64(RegistryHive hive, string keyPath, ACCESS_REGISTRY access)
        {
            RegistryView view = (access & ACCESS_REGISTRY.KEY_WOW64_64KEY) != 0 ? RegistryView.Registry64 : RegistryView.Default;
            try
            {
                OpenedKey = RegistryKey.OpenBaseKey(hive, view).OpenSubKey(keyPath, false);
                if (OpenedKey == null)
                    SetError(ERROR_FILE_NOT_FOUND, keyPath);
            }
            catch (Exception ex)
            {
                if (ex is System.Security.SecurityException || ex is UnauthorizedAccessException)
                    SetError(ERROR_ACCESS_DENIED, keyPath);
                else
                {
                    ErrorCode = ex.HResult;
                    ErrorMessage = keyPath + ": " + ex.Message;
                }
            }
        }

        private void SetError(int code, string keyPath)
        {
            ErrorCode = code;
            ErrorMessage = keyPath + ": " + new Win32Exception(code).Message;
        }
    }
}
