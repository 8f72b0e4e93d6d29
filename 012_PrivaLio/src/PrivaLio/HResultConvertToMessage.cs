using System.ComponentModel;

namespace PrivaLio
{
    /// <summary>
    /// Turns a process exit code or HRESULT into the system's text for it.
    /// </summary>
    public class HResultConvertToMessage
    {
        public string GetMessage(int code)
        {
            return new Win32Exception(code).Message;
        }
    }
}
