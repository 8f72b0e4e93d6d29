using System.IO;
using System.Windows.Forms;

namespace NCM_Setup_Actions
{
    /// <summary>
    /// Set-up actions the program runs on itself when its scheduled task still points at an older
    /// installation folder: the script's files there are copied to the program's folder.
    /// </summary>
    public class NCM_Setup_Actions_Class
    {
        private string profile = string.Empty;
        private string sourceFolder = string.Empty;

        /// <param name="profile">The task's profile.</param>
        /// <param name="workingDirectory">The folder the task runs in now.</param>
        public void Init(string profile, string workingDirectory)
        {
            this.profile = profile;
            sourceFolder = workingDirectory;
        }

        /// <summary>
        /// Copies the files named after the script (its dumps and extensions, "script.*") from the
        /// task's folder to targetFolder, or to the program's folder when it is empty; files already
        /// there are kept. Nothing is done when either folder is missing or they are the same.
        /// </summary>
        public void PerformCopyDumpsAndExtensions(string scriptFile, string targetFolder)
        {
            if (string.IsNullOrEmpty(targetFolder))
                targetFolder = Application.StartupPath;
            if (string.IsNullOrEmpty(scriptFile) || !Directory.Exists(sourceFolder) || !Directory.Exists(targetFolder)
                || Path.GetFullPath(sourceFolder) == Path.GetFullPath(targetFolder))
                return;
            foreach (string file in Directory.GetFiles(sourceFolder, Path.GetFileName(scriptFile) + ".*"))
            {
                string target = Path.Combine(targetFolder, Path.GetFileName(file));
                if (!File.Exists(target))
                    File.Copy(file, target);
            }
        }
    }
}
