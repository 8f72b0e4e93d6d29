#define TRACE

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using PrivaLio.ProxySettings;
using IisFeatureFlags = IisFeatureInstaller.IisFeatureFlags;

namespace PrivaLio.ConfigureDBWizard.Pages
{
    /// <summary>
    /// InitializeComponent binds the page's SetActive, WizardBack, WizardNext and QueryCancel
    /// events and two link clicks to handlers here. All other logic runs from those handlers or
    /// from the threads and timers they start.
    /// </summary>
    public class StepTwoPage : InternalWizardPage
    {
        /// <summary>
        /// Calls CheckUnbCodExtractProcess every 1000 ms while the download thread runs. That
        /// callback disposes the timer once the thread has ended, and the back and cancel handlers
        /// dispose it when they abort the thread.
        /// </summary>
        private System.Threading.Timer TimerTrackingUnbCodExtract;
        /// <summary>
        /// Calls CheckInstallProcess every 1000 ms while the installer thread runs; it is disposed
        /// in the same way as the download timer.
        /// </summary>
        private System.Threading.Timer TimerTrackingInstall;
        /// <summary>
        /// Runs the IISCheckInstallation download loop. AddDotNetManually, WizardBack and
        /// QueryCancel can abort it, and the timer treats a thread that is not alive as the end of
        /// the download phase.
        /// </summary>
        private Thread UnbCodExtractThread;
        /// <summary>
        /// Runs IISCheckInstallationProcess. Only CheckUnbCodExtractProcess creates and starts it,
        /// after the download phase ends with LoadedInstallDotNetProcess set.
        /// </summary>
        private Thread InstallThread;
        /// <summary>
        /// A byte count with two uses: it is the full size behind the download progress estimate,
        /// and CheckFileDotNet compares a manually chosen file's length against it. The constructor
        /// and SetActive both assign it.
        /// </summary>
        private int FilesPackedWindowsUpdateAgent;
        /// <summary>
        /// Source address for WebClient.DownloadFile, read from a resource string in the
        /// constructor and again in SetActive.
        /// </summary>
        private string _urlTogetDotNetFx452;
        /// <summary>
        /// Target of the download and the file that IISCheckInstallationProcess later starts.
        /// SetActive points it into a new temp directory, and AddDotNetManually replaces it with
        /// the user's chosen file.
        /// </summary>
        private string _pathToTempDotNetFx452;
        /// <summary>
        /// Shared handoff flag between the worker threads and the timers. It is set after a
        /// successful download, after a manual file is accepted, and after an installer exit code
        /// of 0. It is cleared when the installer fails or throws. The timer callbacks branch on it
        /// once the matching thread has ended.
        /// </summary>
        private bool LoadedInstallDotNetProcess;
        /// <summary>
        /// Installer process started on the install thread. Its ExitCode is copied into
        /// exitCodeFromInstall.
        /// </summary>
        private Process _proProcessDotNetFx46;
        /// <summary>
        /// Installer exit code read by CheckInstallProcess, where 0 counts as success. SetActive
        /// resets it to 0.
        /// </summary>
        private int exitCodeFromInstall;
        /// <summary>
        /// The WebClient for the current download attempt. GetWebClient builds a new one for each
        /// attempt, and both catch blocks dispose it before retrying.
        /// </summary>
        private WebClient _client;
        /// <summary>
        /// Set with _exMessage and _exStackTrace on worker threads or in the IIS completion
        /// handler. These three values are copied into the static Wizard.ExFlag, ExMessage and
        /// ExStackTrace just before the page jumps to Finish.
        /// </summary>
        private bool _exFlag;
        /// <summary>
        /// This flag and the three after it work the same way. The first time a given blocking
        /// check fails, the flag is set and no message box appears. Later failures of that same
        /// check show the box. The flags are cleared when the check passes or when the user goes
        /// back or cancels.
        /// </summary>
        private bool _localDbMessageShown;
        private bool _dotNetMessageShown;
        private bool _accountMessageShown;
        private bool _netFxMessageShown;
        /// <summary>
        /// True only while AddDotNetManually is showing its dialogs. The download loop reads it
        /// before and after its 3-second pause and skips the retry prompt while it is set.
        /// </summary>
        private bool _manuallyDownload;
        /// <summary>
        /// Created in SetActive only on the 2012Server / 2012ServerR2 branch. That branch uses it
        /// to read detected IIS features, to start their installation and to report an install
        /// error in SetIISWidthCompeted.
        /// </summary>
        private IisFeatureInstaller ioCheckIISAsp;
        /// <summary>
        /// Set once IIS feature installation has been started. WizardNext then sends the wizard to
        /// a named page instead of the default next page.
        /// </summary>
        private bool _iisInstallStarted;
        /// <summary>
        /// Proxy credential dialog, created anew at the start of each download run. GetWebClient
        /// shows it on the UI thread, and its remind checkbox feeds the noConnection flag.
        /// </summary>
        private ProxyCredentials _proxyCredentials;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblInstallDotNetLbl;
        private System.Windows.Forms.ProgressBar prDownloadProgress;
        private System.Windows.Forms.Label lblInstallDotNetProgressLbl;
        private System.Windows.Forms.Label lblOtherInformation;
        private System.Windows.Forms.LinkLabel linkWinXpPostLink;
        private System.Windows.Forms.OpenFileDialog AddDotNetDialogBox;
        private System.Windows.Forms.Label lblTopTaskName;
        private System.Windows.Forms.Label lblInstallDotNetInfoLbl;
        private System.Windows.Forms.Label lblCheckIIS;
        private System.Windows.Forms.Label lblCheckASP;
        private System.Windows.Forms.LinkLabel lblReference;
        /// <summary>
        /// Installer command line, built in SetActive from a UI format string and the machine name,
        /// then passed to the installer process.
        /// </summary>
        private string _arguments = string.Empty;
        private string _exMessage = string.Empty;
        private string _exStackTrace = string.Empty;
        /// <summary>
        /// Sub-key name that EnsureWorkedRegistryKey passes to
        /// DB_Utils.GetOrCreateWorkedRegistryKey.
        /// </summary>
        private string _workedRegistrySubKey = ResourceLookup.GetResourceString(631238198);

        /// <summary>
        /// Sets the same download defaults that SetActive assigns again each time the page is
        /// shown, then builds the controls.
        /// </summary>
        public StepTwoPage()
        {
            FilesPackedWindowsUpdateAgent = 268065632;
            _urlTogetDotNetFx452 = ResourceLookup.GetResourceString(631171710);
            _pathToTempDotNetFx452 = ResourceLookup.GetResourceString(631172070);
            LoadedInstallDotNetProcess = false;
            InitializeComponent();
        }

        public bool GetEnable32BitAppOnWin64(string machineName)
        {
            string _path = "LM/W3SVC/AppPools";
            DirectoryEntry localMachine;
            PropertyValueCollection value;
            try
            {
                localMachine = new DirectoryEntry("IIS://" + machineName + "/" + _path);
                
                value = localMachine.Properties["Enable32BitAppOnWin64"];
                if (value != null)
                {
                    if (value.Value != null)
                    {
                        bool _result = false;
                        if (bool.TryParse(value.Value.ToString(), out _result))
                        {
                            // The value is traced only when the wizard's UseHighTraceLevel is
                            // false.
                            if (!GetWizard().UseHighTraceLevel)
                            {
                                Trace.TraceInformation("Enable32BitAppOnWin64: " + _result);
                            }
                            return _result;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the property and commits it to the metabase. Returns true only after
        /// CommitChanges returns, and false when the property collection is null or any step
        /// throws.
        /// </summary>
        public bool SetEnable32BitAppOnWin64(string machineName, bool Value)
        {
            string _path = "LM/W3SVC/AppPools";
            DirectoryEntry localMachine;
            PropertyValueCollection value;
            try
            {
                localMachine = new DirectoryEntry("IIS://" + machineName + "/" + _path);
                value = localMachine.Properties["Enable32BitAppOnWin64"];
                if (value != null)
                {
                    localMachine.Properties["Enable32BitAppOnWin64"].Value = Value;
                    localMachine.CommitChanges();
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs appcmd.exe from %SystemRoot%\SysWOW64\inetsrv when useWow64 is true, otherwise from
        /// System32\inetsrv. It runs hidden, unlocks the section definitions in the apphost
        /// configuration, and waits for the process to exit.
        /// </summary>
        private void Call32BitApplicationOn64Win(bool useWow64)
        {
            string pathToWinSys = System.Environment.GetEnvironmentVariable("SystemRoot");
            string fullpath = string.Empty;
            if (useWow64)
            {
                fullpath = pathToWinSys + "\\SysWOW64\\inetsrv\\appcmd.exe";
            }
            else
            {
                fullpath = pathToWinSys + "\\System32\\inetsrv\\appcmd.exe";
            }
            // A missing appcmd.exe is only traced, so callers continue as if the unlock had been
            // attempted.
            if (File.Exists(fullpath))
            {
                Process process = new Process();
                process.StartInfo.FileName = fullpath;
                process.StartInfo.Arguments = "unlock config /section:sections /section:system.webServer/sections /commit:apphost";
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                process.WaitForExit();
                // A nonzero exit code is traced together with the text HResultConvertToMessage
                // gives for it; the method never throws because of it.
                if (process.ExitCode != 0)
                {
                    Trace.TraceWarning(ResourceLookup.GetResourceString(631166179) + fullpath + " ended with code = " + process.ExitCode.ToString());
                    HResultConvertToMessage converter = new HResultConvertToMessage();
                    string msg = converter.GetMessage(process.ExitCode);
                    Trace.TraceWarning(ResourceLookup.GetResourceString(631166179) + fullpath + " message: " + msg);
                }
                process.Dispose();
            }
            else
            {
                Trace.TraceWarning(ResourceLookup.GetResourceString(631216357) + fullpath);
            }
        }

        /// <summary>
        /// Started handler for the IIS feature installer. It swaps the result labels for a marquee
        /// progress bar, because the installer reports no percentage.
        /// </summary>
        private void SetIISWidths(object sender, EventArgs e)
        {
            lblTopTaskName.Text = UiResources.GetText197();
            lblCheckIIS.Visible = false;
            lblCheckASP.Visible = false;
            lblInstallDotNetProgressLbl.Visible = true;
            lblInstallDotNetProgressLbl.Text = UiResources.GetText122();
            prDownloadProgress.Visible = true;
            prDownloadProgress.UseWaitCursor = true;
            prDownloadProgress.Style = ProgressBarStyle.Marquee;
        }

        /// <summary>
        /// Completed handler for the IIS feature installer. An error goes straight to the Finish
        /// page. Success on X64 may offer to enable 32-bit applications. An install error reported
        /// by the installer keeps the user on this page with only Back and Help. Every other
        /// outcome shows the done state with Next enabled.
        /// </summary>
        private void SetIISWidthCompeted(object sender, InstallationCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                _exMessage = e.Error.Message;
                _exStackTrace = e.Error.StackTrace;
                _exFlag = true;
                Trace.TraceError(e.Error.ToString());
                GetWizard().Success = false;
                Wizard.ExFlag = _exFlag;
                Wizard.ExMessage = _exMessage;
                Wizard.ExStackTrace = _exStackTrace;
                // The return after SetActivePage keeps the labels below from being changed for a
                // page that is no longer active.
                GetWizard().SetActivePage(WizardPages.Finish);

                return;
            }

            // An empty GetInstallError counts as success. On X86 a success skips both branches and
            // falls through to the done state at the bottom.
            if (GetWizard().OSBit == OSBits.Platform.X64 && string.IsNullOrEmpty(ioCheckIISAsp.GetInstallError()))
            {
                string pathToWinSys = System.Environment.GetEnvironmentVariable("SystemRoot");
                string fullpath = pathToWinSys + "\\SysWOW64\\inetsrv\\appcmd.exe";
                if (File.Exists(fullpath))
                {
                    if (!GetEnable32BitAppOnWin64(System.Environment.MachineName))
                    {
                        // Same prompt and steps as CheckEnable32BitAppOnWin64: Yes writes the
                        // metabase flag and then runs the 32-bit appcmd unlock.
                        DialogResult result = MessageBox.Show(this, UiResources.GetText117(), UiResources.GetText215(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        {
                            if (result == DialogResult.Yes)
                            {
                                SetEnable32BitAppOnWin64(System.Environment.MachineName, true);
                                Call32BitApplicationOn64Win(true);
                            }
                        }
                    }
                }
                else
                {
                    Trace.TraceWarning(ResourceLookup.GetResourceString(631216357) + fullpath);
                }
            }
            else
            {
                // Reached on X86, or when the installer reported an error. Only the error case
                // returns early.
                if (!string.IsNullOrEmpty(ioCheckIISAsp.GetInstallError()))
                {
                    lblCheckIIS.Visible = false;
                    lblCheckASP.Visible = false;
                    lblInstallDotNetProgressLbl.Visible = false;
                    lblCheckIIS.Text = ioCheckIISAsp.GetInstallError();
                    lblCheckIIS.Visible = true;
                    prDownloadProgress.Visible = false;
                    prDownloadProgress.UseWaitCursor = false;
                    prDownloadProgress.Style = ProgressBarStyle.Blocks;
                    prDownloadProgress.Value = 100;
                    lblOtherInformation.Visible = true;
                    lblReference.Visible = true;
                    lblOtherInformation.Text = StringResources.GetText4();
                    // Next is not offered, so after an IIS install error the user can only go Back
                    // or open Help.
                    GetWizard().SetWizardButtons(WizardButtons.Back | WizardButtons.Help);
                    return;
                }
            }
            // Done state: a full block bar, a completion text, and Next enabled together with Back
            // and Help.
            lblCheckIIS.Visible = false;
            lblCheckASP.Visible = false;
            lblInstallDotNetProgressLbl.Text = UiResources.GetText196();
            lblInstallDotNetProgressLbl.Visible = true;
            prDownloadProgress.Visible = true;
            prDownloadProgress.UseWaitCursor = false;
            prDownloadProgress.Style = ProgressBarStyle.Blocks;
            prDownloadProgress.Value = 100;
            lblOtherInformation.Visible = true;
            lblOtherInformation.Text = StringResources.GetText2();
            GetWizard().SetWizardButtons(WizardButtons.Back | WizardButtons.Next | WizardButtons.Help);
        }

        /// <summary>
        /// Timer callback, so it first runs on a thread-pool thread and uses Invoke to re-run
        /// itself on the UI thread before touching controls. While the download thread is alive, it
        /// estimates progress from the partial file's size. Once the thread has ended it either
        /// starts the installer phase, if LoadedInstallDotNetProcess is set, or copies the error
        /// fields to Wizard and opens the Finish page.
        /// </summary>
        private void CheckUnbCodExtractProcess(object state)
        {
            if (prDownloadProgress.InvokeRequired)
            {
                DownloadProgressCallback stlab = CheckUnbCodExtractProcess;
                // Invoke waits until the UI thread has run the same method with the same state.
                Invoke(stlab, state);
            }
            else
            {
                if (!UnbCodExtractThread.IsAlive)
                {
                    // Disposing the timer first stops further ticks from repeating the
                    // end-of-download handling below.
                    TimerTrackingUnbCodExtract.Dispose();
                    if (LoadedInstallDotNetProcess)
                    {
                        prDownloadProgress.Style = ProgressBarStyle.Blocks;
                        prDownloadProgress.Value = 100;
                        lblInstallDotNetProgressLbl.Text = UiResources.GetText57();
                        linkWinXpPostLink.Visible = false;
                        lblInstallDotNetInfoLbl.Visible = false;
                        // The bar is reset and switched to Marquee because the installer run gives
                        // no progress value.
                        prDownloadProgress.Value = 0;
                        prDownloadProgress.Style = ProgressBarStyle.Marquee;
                        lblInstallDotNetProgressLbl.Text = UiResources.GetText57();
                        // The close button and all wizard buttons stay off while the installer
                        // runs. CheckInstallProcess turns Back, Next and close on again when it
                        // succeeds.
                        GetWizard().DisableCloseButton();
                        SetWizardButtons(WizardButtons.None);
                        InstallThread = new Thread(IISCheckInstallationProcess);
                        // The timer is created with dueTime 0 before Start. Its first tick still
                        // cannot see an unstarted thread, because the tick must Invoke onto this
                        // UI thread, which is busy until this method returns.
                        TimerTrackingInstall = new System.Threading.Timer(CheckInstallProcess, null, 0, 1000);
                        InstallThread.Start();
                        return;
                    }
                    GetWizard().Success = false;
                    Wizard.ExFlag = _exFlag;
                    Wizard.ExMessage = _exMessage;
                    Wizard.ExStackTrace = _exStackTrace;
                    GetWizard().SetActivePage(WizardPages.Finish);
                }
                else
                {
                    // The partial file is measured on each tick. No progress is shown until
                    // DownloadFile has created the file.
                    FileInfo file = new FileInfo(_pathToTempDotNetFx452);
                    if (file.Exists)
                    {
                        // FilesPackedWindowsUpdateAgent / 100 is an integer division done before
                        // the conversion to Double. For example, 268065632 / 100 gives 2680656,
                        // and a file of 134032800 bytes then gives value 50, shown as "50 %".
                        Double block = FilesPackedWindowsUpdateAgent / 100;
                        int value = (int)(file.Length / block);
                        // Any file smaller than one block shows 1 rather than 0, so the bar
                        // visibly starts once the file exists.
                        if (value == 0)
                        {
                            value = 1;
                        }
                        prDownloadProgress.Value = value;
                        // With Minimum 0 and Maximum 100, as set in SetActive, p equals the bar
                        // value itself.
                        int p = (int)(((double)prDownloadProgress.Value / (double)prDownloadProgress.Maximum) * 100);
                        string i = p.ToString() + " %";
                        lblInstallDotNetProgressLbl.Text = UiResources.GetText56() + i;
                        prDownloadProgress.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Switches the page from the download layout to the check-result layout: the title and two
        /// text labels are shown, and every download control is hidden. Callers fill in the three
        /// texts afterwards.
        /// </summary>
        private void ShowResultLabels()
        {
            lblInstallDotNetLbl.Visible = false;
            lblInstallDotNetProgressLbl.Visible = false;
            prDownloadProgress.Visible = false;
            linkWinXpPostLink.Visible = false;
            lblOtherInformation.Visible = false;
            lblTopTaskName.Visible = true;
            lblCheckASP.Visible = true;
            lblCheckIIS.Visible = true;
            lblInstallDotNetInfoLbl.Visible = false;
        }

        /// <summary>
        /// Acts only when the 32-bit appcmd.exe exists under SysWOW64 and the app-pool flag reads
        /// false. It then asks the user; Yes writes the metabase flag and runs the unlock, while No
        /// leaves IIS unchanged. A missing appcmd.exe is only traced.
        /// </summary>
        private void CheckEnable32BitAppOnWin64()
        {
            string pathToWinSys = System.Environment.GetEnvironmentVariable("SystemRoot");
            string fullpath = pathToWinSys + "\\SysWOW64\\inetsrv\\appcmd.exe";
            if (File.Exists(fullpath))
            {
                if (!GetEnable32BitAppOnWin64(System.Environment.MachineName))
                {
                    DialogResult result = MessageBox.Show(this, UiResources.GetText117(), UiResources.GetText215(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    if (result == DialogResult.Yes)
                    {
                        SetEnable32BitAppOnWin64(System.Environment.MachineName, true);
                        Call32BitApplicationOn64Win(true);
                    }
                }
            }
            else
            {
                Trace.TraceWarning(ResourceLookup.GetResourceString(631216357) + fullpath);
            }
        }

        /// <summary>
        /// Runs each time the page becomes active. It resets all per-run fields, then checks
        /// prerequisites in a fixed order; the first blocking result shows its labels, enables
        /// Retry and returns. Only when .NET, the account and IIS all pass does it create the temp
        /// directory and start the download thread and its timer. Any exception ends on the Finish
        /// page with Success false.
        /// </summary>
        private void StepTwoPage_SetActive(object sender, CancelEventArgs e)
        {
            try
            {
                // Clearing the threads, timers and error fields stops a previous run's state from
                // leaking into this one's timer callbacks.
                _proProcessDotNetFx46 = null;
                exitCodeFromInstall = 0;
                _client = null;
                _exMessage = string.Empty;
                _exStackTrace = string.Empty;
                _exFlag = false;
                TimerTrackingUnbCodExtract = null;
                TimerTrackingInstall = null;
                UnbCodExtractThread = null;
                InstallThread = null;
                FilesPackedWindowsUpdateAgent = 268065632;
                lblReference.Visible = false;
                _urlTogetDotNetFx452 = ResourceLookup.GetResourceString(631171710);
                _pathToTempDotNetFx452 = ResourceLookup.GetResourceString(631172070);
                LoadedInstallDotNetProcess = false;

                // The returned flag is passed on to IsLocalDbInstalled.
                bool workedKeyExists = EnsureWorkedRegistryKey();
                string errorMessage = string.Empty;
                int errorCode = 0;
                bool localDbInstalled = IsLocalDbInstalled(workedKeyExists, ref errorMessage, ref errorCode);
                // IsLocalDbInstalled catches its own exceptions, but on a 64-bit open failure it
                // sets errorCode and errorMessage first, so this line rethrows that case to reach
                // the Finish page. Code 2, the Win32 not-found code, is treated there as "not
                // installed" and lets the checks continue.
                if (errorCode > 0 && errorCode != 2 && !string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }
                Trace.TraceInformation(ResourceLookup.GetResourceString(631165952) + localDbInstalled.ToString());
                GetWizard().LocalDBInstalled = localDbInstalled;
                // A found value blocks the page: result labels, a warning after the first time,
                // and Retry.
                if (localDbInstalled)
                {
                    ShowResultLabels();
                    lblTopTaskName.Text = UiResources.GetText198();
                    lblCheckASP.Text = UiResources.GetText124();
                    lblCheckIIS.Text = UiResources.GetText35();
                    if (_localDbMessageShown)
                    {
                        MessageBox.Show(this, UiResources.GetText36(), UiResources.GetText215(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        _localDbMessageShown = true;
                    }
                    GetWizard().SetWizardButtons(WizardButtons.Back | WizardButtons.Help | WizardButtons.Retry);
                    return;
                }

                // Each sub-key of OptionalComponents may carry a Package value. The scan stops at
                // the first exact "NetFx45" or the first value starting with "NetFx4Client"
                // (case-insensitive), so sub-key order decides which flag wins. For example,
                // "NetFx4Client-x" listed before "NetFx45" sets only netFx4ClientFound.
                string pathTospecifiedRegkey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Setup\OptionalComponents";
                OSBits.Platform osBit = GetWizard().OSBit;
                Trace.TraceInformation(ResourceLookup.GetResourceString(631166417) + (osBit == OSBits.Platform.X86 ? OSBits.Platform.X86 : OSBits.Platform.X64));
                bool netFx45Found = false;
                bool netFx4ClientFound = false;
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(pathTospecifiedRegkey, RegistryKeyPermissionCheck.ReadSubTree);
                if (regKey != null)
                {
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631166444));
                    string[] optionalComponentsSubkeyNames = regKey.GetSubKeyNames();
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631166338) + optionalComponentsSubkeyNames.Length);
                    foreach (string s in optionalComponentsSubkeyNames)
                    {
                        // GetValue defaults to an empty string, so sub-keys without a Package
                        // value are skipped.
                        string keyval = Convert.ToString(Registry.LocalMachine.OpenSubKey(pathTospecifiedRegkey + "\\" + s, RegistryKeyPermissionCheck.ReadSubTree).GetValue("Package", string.Empty));
                        if (!string.IsNullOrEmpty(keyval))
                        {
                            if (keyval == "NetFx45")
                            {
                                netFx45Found = true;
                                break;
                            }
                            if (keyval.StartsWith("NetFx4Client", StringComparison.CurrentCultureIgnoreCase))
                            {
                                netFx4ClientFound = true;
                                break;
                            }
                        }
                    }
                }
                Trace.TraceInformation(ResourceLookup.GetResourceString(631166322));
                // On X64, when NetFx45 was not found, the key is scanned again through RegistryX64
                // with KEY_WOW64_64KEY, which asks Windows for the 64-bit registry view whatever
                // the process's own view is.
                if (osBit == OSBits.Platform.X64 && !netFx45Found)
                {
                    RegistryX64 rgX64 = new RegistryX64(RegistryHive.LocalMachine, pathTospecifiedRegkey,
                        RegistryX64.ACCESS_REGISTRY.READ_CONTROL |
                        RegistryX64.ACCESS_REGISTRY.KEY_QUERY_VALUE |
                        RegistryX64.ACCESS_REGISTRY.KEY_ENUMERATE_SUB_KEYS |
                        RegistryX64.ACCESS_REGISTRY.KEY_NOTIFY |
                        RegistryX64.ACCESS_REGISTRY.KEY_WOW64_64KEY);

                    if (rgX64.OpenedKey != null)
                    {
                        RegistryKey regKeyX64 = rgX64.OpenedKey;
                        string[] optionalComponentsSubkeyNamesX64 = regKeyX64.GetSubKeyNames();
                        foreach (string s in optionalComponentsSubkeyNamesX64)
                        {
                            // Unlike the first loop, this loop ignores any error on a single
                            // sub-key and moves on to the next.
                            try
                            {
                                string keyval = Convert.ToString(regKeyX64.OpenSubKey(s).GetValue("Package", string.Empty));
                                if (!string.IsNullOrEmpty(keyval))
                                {
                                    if (keyval == "NetFx45")
                                    {
                                        netFx45Found = true;
                                        break;
                                    }
                                    if (keyval.StartsWith("NetFx4Client", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        netFx4ClientFound = true;
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else if (rgX64.ErrorCode == 2)
                    {
                        netFx45Found = false;
                        Trace.TraceInformation(rgX64.ErrorMessage);
                        Trace.TraceInformation(ResourceLookup.GetResourceString(631214258) + pathTospecifiedRegkey);
                    }
                    else
                    {
                        Trace.TraceError(rgX64.ErrorMessage);
                        Trace.TraceInformation(ResourceLookup.GetResourceString(631214258) + pathTospecifiedRegkey);
                        throw new Exception(rgX64.ErrorMessage);
                    }
                }
                // Either package blocks the page. The label texts and the repeat warning depend on
                // which one was found, and NetFx45 takes precedence.
                if (netFx45Found || netFx4ClientFound)
                {
                    ShowResultLabels();
                    lblTopTaskName.Text = UiResources.GetText198();
                    if (netFx45Found)
                    {
                        lblCheckASP.Text = UiResources.GetText125();
                        lblCheckIIS.Text = UiResources.GetText31();
                    }
                    else if (netFx4ClientFound)
                    {
                        lblCheckASP.Text = UiResources.GetText126();
                        lblCheckIIS.Text = UiResources.GetText33();
                    }
                    if (_netFxMessageShown)
                    {
                        if (netFx45Found)
                        {
                            MessageBox.Show(this, UiResources.GetText32(), UiResources.GetText215(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else if (netFx4ClientFound)
                        {
                            MessageBox.Show(this, UiResources.GetText34(), UiResources.GetText215(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    // Set after the box check, so the first detection stays silent and later ones
                    // warn, as with the other flags.
                    _netFxMessageShown = true;
                    GetWizard().SetWizardButtons(WizardButtons.Back | WizardButtons.Help | WizardButtons.Retry);
                    return;
                }

                // Both earlier blocking checks passed here, so their flags are cleared and a later
                // detection starts silent again.
                _netFxMessageShown = false;
                _localDbMessageShown = false;
                lblTopTaskName.Visible = false;
                lblCheckASP.Visible = false;
                lblCheckIIS.Visible = false;
                lblInstallDotNetLbl.Visible = true;
                lblInstallDotNetProgressLbl.Visible = true;
                prDownloadProgress.Visible = true;
                linkWinXpPostLink.Visible = true;
                lblInstallDotNetInfoLbl.Visible = true;
                lblOtherInformation.Visible = true;
                // The installer arguments are prepared now, although the installer only runs after
                // the download phase.
                _arguments = string.Format(UiResources.GetText192(), Environment.MachineName);

                DialogResult installIisResult = DialogResult.None;
                bool dotNetInstalled = false;
                bool iisInstalled = false;
                // For systems other than 2012Server / 2012ServerR2, .NET is checked through the
                // Release value and IIS is assumed present. For those two names the reverse holds:
                // .NET is assumed present and the IIS features are checked.
                if (string.Compare(GetWizard().OpSystem, "2012Server", true) != 0 && string.Compare(GetWizard().OpSystem, "2012ServerR2", true) != 0)
                {
                    dotNetInstalled = CheckSuccessInstalledDotNetFx();
                    iisInstalled = true;
                    _iisInstallStarted = false;
                    if (dotNetInstalled && GetWizard().OSBit == OSBits.Platform.X64)
                    {
                        // On X64 with .NET present, the user may be asked to enable 32-bit
                        // applications before the download starts.
                        CheckEnable32BitAppOnWin64();
                    }
                }
                else
                {
                    dotNetInstalled = true;
                    ioCheckIISAsp = new IisFeatureInstaller();
                    // Returns true only when every required IIS feature flag is detected.
                    iisInstalled = InternalSetupForWindows7PostAndXP(ioCheckIISAsp);
                    if (iisInstalled)
                    {
                        if (GetWizard().OSBit == OSBits.Platform.X64)
                        {
                            CheckEnable32BitAppOnWin64();
                        }
                    }
                    else if ((ioCheckIISAsp.GetDetectedComponents() & IisFeatureFlags.IISReadComponentsError) != IisFeatureFlags.IISReadComponentsError)
                    {
                        ShowResultLabels();
                        lblTopTaskName.Text = UiResources.GetText198();
                        lblCheckASP.Text = UiResources.GetText123();
                        lblCheckIIS.Text = UiResources.GetText29();
                        // The answer is acted on only further down, once the account check has
                        // also run.
                        installIisResult = MessageBox.Show(this, UiResources.GetText30(), UiResources.GetText215(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }

                // The machine counts as a domain controller when any controller name equals the
                // machine name plus a resource separator plus the domain name, compared without
                // case. Any exception, such as the machine not being in a domain, leaves this
                // false.
                bool isDomainController = false;
                try
                {
                    Domain domain = Domain.GetCurrentDomain();
                    string fullMachineName = Environment.MachineName + ResourceLookup.GetResourceString(631237640) + domain.Name;
                    DomainControllerCollection controllers = domain.FindAllDomainControllers();
                    foreach (DomainController controller in controllers)
                    {
                        if (string.Compare(controller.Name, fullMachineName, true) == 0)
                        {
                            isDomainController = true;
                        }
                    }
                }
                catch (Exception)
                {
                }

                string accountError = string.Empty;
                bool accountValid = false;
                // On a domain controller the account check is skipped and the account is treated
                // as valid.
                if (!isDomainController)
                {
                    try
                    {
                        // For 2012Server / 2012ServerR2 the account is taken as valid without
                        // translation.
                        if (string.Compare(GetWizard().OpSystem, "2012Server", true) != 0 && string.Compare(GetWizard().OpSystem, "2012ServerR2", true) != 0)
                        {
                            if (string.IsNullOrEmpty(GetWizard().OpSystem) || string.Compare(GetWizard().OpSystem, ResourceLookup.GetResourceString(631213366), true) == 0)
                            {
                                // When OpSystem is empty or matches a resource name, the account
                                // is translated only on Windows versions below major version 6.
                                // All other OpSystem values always translate it.
                                if (Environment.OSVersion.Version.Major < 6)
                                {
                                    Trace.TraceWarning(ResourceLookup.GetResourceString(631166224) + GetWizard().OpSystem);
                                    NTAccount account = new NTAccount(Environment.MachineName + ResourceLookup.GetResourceString(631166242));
                                    // Translate throws when the account cannot be mapped to a SID.
                                    // The catch keeps the message for the labels and the warning
                                    // box.
                                    account.Translate(typeof(SecurityIdentifier));
                                    accountValid = true;
                                }
                                else
                                {
                                    accountValid = true;
                                }
                            }
                            else
                            {
                                Trace.TraceWarning(ResourceLookup.GetResourceString(631166224) + GetWizard().OpSystem);
                                NTAccount account = new NTAccount(Environment.MachineName + ResourceLookup.GetResourceString(631166242));
                                account.Translate(typeof(SecurityIdentifier));
                                accountValid = true;
                            }
                        }
                        else
                        {
                            accountValid = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        accountError = ex.Message;
                        accountValid = false;
                    }
                }
                else
                {
                    accountValid = true;
                }

                // The only path that starts the download; every other outcome goes to the failure
                // display below.
                if (dotNetInstalled && accountValid && iisInstalled)
                {
                    lblTopTaskName.Visible = false;
                    lblCheckASP.Visible = false;
                    lblInstallDotNetLbl.Visible = true;
                    lblInstallDotNetProgressLbl.Visible = true;
                    prDownloadProgress.Visible = true;
                    linkWinXpPostLink.Visible = true;
                    lblOtherInformation.Visible = false;
                    lblCheckIIS.Visible = false;
                    lblInstallDotNetInfoLbl.Visible = true;
                    _iisInstallStarted = false;
                    // Path.GetTempFileName creates an empty temp file and returns its name.
                    // Appending a resource suffix gives a new directory path that this code then
                    // creates.
                    string tempDirectory = Path.GetTempFileName() + ResourceLookup.GetResourceString(631166256);
                    DirectoryInfo tempDirectoryInfo = Directory.CreateDirectory(tempDirectory);
                    if (tempDirectoryInfo.Exists)
                    {
                        // The download target becomes a file inside the new directory, replacing
                        // the value set at the top.
                        _pathToTempDotNetFx452 = tempDirectory + ResourceLookup.GetResourceString(631166661);
                    }
                    else
                    {
                        throw new Exception(string.Format(UiResources.GetText191(), tempDirectory));
                    }
                    lblCheckASP.Visible = false;
                    lblCheckIIS.Visible = false;
                    lblInstallDotNetProgressLbl.Text = UiResources.GetText56();
                    prDownloadProgress.Minimum = 0;
                    prDownloadProgress.Maximum = 100;
                    prDownloadProgress.Value = 0;
                    prDownloadProgress.Step = 1;
                    // Next stays off during the download, so the user can only go Back or open
                    // Help.
                    GetWizard().SetWizardButtons(WizardButtons.Back | WizardButtons.Help);
                    UnbCodExtractThread = new Thread(IISCheckInstallation);
                    // The same ordering holds as for the install timer: the first tick must wait
                    // for this UI-thread handler to return, so the thread has been started by
                    // then.
                    TimerTrackingUnbCodExtract = new System.Threading.Timer(CheckUnbCodExtractProcess, null, 0, 1000);
                    UnbCodExtractThread.Start();
                }
                else
                {
                    ShowResultLabels();
                    // A missing .NET is reported on its own; the account and IIS results are not
                    // shown in that case.
                    if (!dotNetInstalled)
                    {
                        lblTopTaskName.Text = UiResources.GetText198();
                        lblCheckASP.Text = UiResources.GetText123();
                        lblCheckIIS.Text = UiResources.GetText27();
                        if (_dotNetMessageShown)
                        {
                            MessageBox.Show(this, UiResources.GetText28(), UiResources.GetText215(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            _dotNetMessageShown = true;
                        }
                    }
                    else
                    {
                        _dotNetMessageShown = false;
                        if (!accountValid)
                        {
                            lblTopTaskName.Text = UiResources.GetText198();
                            lblCheckASP.Text = UiResources.GetText121();
                            // The exception text from the failed account translation is put into
                            // the label and into the repeat warning.
                            lblCheckIIS.Text = string.Format(UiResources.GetText25(), accountError);
                            if (_accountMessageShown)
                            {
                                MessageBox.Show(this, string.Format(UiResources.GetText26(), accountError), UiResources.GetText215(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            else
                            {
                                _accountMessageShown = true;
                            }
                        }
                        else
                        {
                            _accountMessageShown = false;
                        }
                        if (!iisInstalled)
                        {
                            // Installation starts only when the features could be read and the
                            // user answered Yes to the prompt shown earlier.
                            if ((ioCheckIISAsp.GetDetectedComponents() & IisFeatureFlags.IISReadComponentsError) != IisFeatureFlags.IISReadComponentsError && installIisResult == DialogResult.Yes)
                            {
                                if (ioCheckIISAsp != null)
                                {
                                    // The requested features leave out several group flags that
                                    // InternalSetupForWindows7PostAndXP also requires, for example
                                    // IISWebServerRole, IISSecurity and
                                    // WASWindowsActivationService.
                                    IisFeatureFlags roles = IisFeatureFlags.IISStaticContent |
                                                            IisFeatureFlags.IISDefaultDocument |
                                                            IisFeatureFlags.IISDirectoryBrowsing |
                                                            IisFeatureFlags.IISHttpErrors |
                                                            IisFeatureFlags.IISHttpRedirect |
                                                            IisFeatureFlags.IISASPNET |
                                                            IisFeatureFlags.IISNetFxExtensibility |
                                                            IisFeatureFlags.IISCGI |
                                                            IisFeatureFlags.IISISAPIExtensions |
                                                            IisFeatureFlags.IISISAPIFilter |
                                                            IisFeatureFlags.IISServerSideIncludes |
                                                            IisFeatureFlags.IISHealthAndDiagnostics |
                                                            IisFeatureFlags.IISHttpLogging |
                                                            IisFeatureFlags.IISRequestMonitor |
                                                            IisFeatureFlags.IISWindowsAuthentication |
                                                            IisFeatureFlags.IISRequestFiltering |
                                                            IisFeatureFlags.IISPerformance |
                                                            IisFeatureFlags.IISHttpCompressionStatic |
                                                            IisFeatureFlags.IISManagementConsole |
                                                            IisFeatureFlags.IISManagementScriptingTools |
                                                            IisFeatureFlags.IISManagementService |
                                                            IisFeatureFlags.IISIIS6ManagementCompatibility |
                                                            IisFeatureFlags.IISMetabase |
                                                            IisFeatureFlags.IISWMICompatibility |
                                                            IisFeatureFlags.IISLegacyScripts |
                                                            IisFeatureFlags.WASProcessModel |
                                                            IisFeatureFlags.WASNetFxEnvironment |
                                                            IisFeatureFlags.WASConfigurationAPI;
                                    ioCheckIISAsp.SetSelectedComponents(roles);
                                    // Both handlers are attached before Start, so the installer's
                                    // started and completed notifications already have receivers.
                                    ioCheckIISAsp.AddStartedHandler(new EventHandler(SetIISWidths));
                                    ioCheckIISAsp.AddCompletedHandler(new IisFeatureInstaller.InstallationCompletedHandler(SetIISWidthCompeted));
                                    ioCheckIISAsp.Start();
                                }
                                _iisInstallStarted = true;
                            }
                            else if (installIisResult == DialogResult.No)
                            {
                                _iisInstallStarted = false;
                                lblTopTaskName.Text = UiResources.GetText198();
                                lblCheckASP.Text = UiResources.GetText123();
                                lblCheckIIS.Text = UiResources.GetText29();
                                if (!string.IsNullOrEmpty(GetWizard().OpSystem))
                                {
                                    if (GetWizard().OpSystem == "2012Server" || GetWizard().OpSystem == "2012ServerR2")
                                    {
                                        lblReference.Visible = true;
                                        lblReference.Text = StringResources.GetText6();
                                    }
                                }
                                else
                                {
                                    lblReference.Visible = false;
                                }
                            }
                        }
                    }
                    // While IIS is installing, the last call leaves no wizard buttons enabled;
                    // SetIISWidthCompeted enables them again when installation ends.
                    if (_iisInstallStarted)
                    {
                        GetWizard().SetWizardButtons(WizardButtons.Back | WizardButtons.Help | WizardButtons.Retry);
                        GetWizard().SetWizardButtons(WizardButtons.None);
                    }
                    else
                    {
                        GetWizard().SetWizardButtons(WizardButtons.Back | WizardButtons.Help | WizardButtons.Retry);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception whose message equals the plain GetText191 text gets an error box
                // and no stack trace. Any other exception is traced with its stack trace.
                if (ex.Message == UiResources.GetText191())
                {
                    Trace.TraceInformation(ResourceLookup.GetResourceString(631216996) + ex.Message);
                    Wizard.ExMessage = ResourceLookup.GetResourceString(631216996) + ex.Message;
                    Wizard.ExStackTrace = string.Empty;
                    MessageBox.Show(this, UiResources.GetText191(), UiResources.GetText91(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    Trace.TraceError(ResourceLookup.GetResourceString(631205676) + ex.Message + ResourceLookup.GetResourceString(631196643) + ex.StackTrace);
                    Wizard.ExMessage = ResourceLookup.GetResourceString(631216996) + ex.Message;
                    Wizard.ExStackTrace = ex.StackTrace;
                }
                // Every exception path marks the run failed, disables the buttons and opens the
                // Finish page.
                GetWizard().Success = false;
                Wizard.ExFlag = true;
                SetWizardButtons(WizardButtons.None);
                GetWizard().SetActivePage(WizardPages.Finish);
            }
        }

        /// <summary>
        /// Reads the detected IIS feature flags once. A read error or no features at all gives
        /// false. Otherwise it returns true only when every flag in checkRolesIIS is present. For
        /// example, if all are detected except IISCGI, the masked value lacks IISCGI, so it differs
        /// from checkRolesIIS; the detected flags are then traced and false is returned.
        /// </summary>
        private bool InternalSetupForWindows7PostAndXP(IisFeatureInstaller ioCheckIISAsp)
        {
            var resultRoles = ioCheckIISAsp.GetDetectedComponents();
            if ((resultRoles & IisFeatureFlags.IISReadComponentsError) == IisFeatureFlags.IISReadComponentsError)
            {
                return false;
            }
            if (resultRoles == IisFeatureFlags.None)
            {
                return false;
            }

            IisFeatureFlags checkRolesIIS = IisFeatureFlags.IISWebServerRole | 
                                            IisFeatureFlags.IISWebServer | 
                                            IisFeatureFlags.IISCommonHttpFeatures |
                                            IisFeatureFlags.IISStaticContent |
                                            IisFeatureFlags.IISDefaultDocument | 
                                            IisFeatureFlags.IISDirectoryBrowsing |
                                            IisFeatureFlags.IISHttpErrors |
                                            IisFeatureFlags.IISHttpRedirect |
                                            IisFeatureFlags.IISApplicationDevelopment |
                                            IisFeatureFlags.IISASPNET |
                                            IisFeatureFlags.IISNetFxExtensibility |
                                            IisFeatureFlags.IISCGI |
                                            IisFeatureFlags.IISISAPIExtensions |
                                            IisFeatureFlags.IISISAPIFilter |
                                            IisFeatureFlags.IISServerSideIncludes |
                                            IisFeatureFlags.IISHealthAndDiagnostics |
                                            IisFeatureFlags.IISHttpLogging |
                                            IisFeatureFlags.IISRequestMonitor |
                                            IisFeatureFlags.IISSecurity |
                                            IisFeatureFlags.IISWindowsAuthentication |
                                            IisFeatureFlags.IISRequestFiltering |
                                            IisFeatureFlags.IISPerformance |
                                            IisFeatureFlags.IISHttpCompressionStatic |
                                            IisFeatureFlags.IISWebServerManagementTools |
                                            IisFeatureFlags.IISManagementConsole |
                                            IisFeatureFlags.IISManagementScriptingTools |
                                            IisFeatureFlags.IISManagementService |
                                            IisFeatureFlags.IISIIS6ManagementCompatibility |
                                            IisFeatureFlags.IISMetabase |
                                            IisFeatureFlags.IISWMICompatibility |
                                            IisFeatureFlags.IISLegacyScripts |
                                            IisFeatureFlags.WASWindowsActivationService |
                                            IisFeatureFlags.WASProcessModel |
                                            IisFeatureFlags.WASNetFxEnvironment |
                                            IisFeatureFlags.WASConfigurationAPI;
            // Masking keeps extra detected features from affecting the comparison, so only missing
            // required flags make it fail.
            var resultRolesIIS = resultRoles & checkRolesIIS;
            if (resultRolesIIS == checkRolesIIS)
            {
                return true;
            }

            Trace.TraceInformation(resultRoles.ToString());
            return false;
        }

        /// <summary>
        /// Reads the Release value under NDP\v4\Full. A missing key or value reads as 0 and gives
        /// false. Any Release value of 5 or more gives true.
        /// </summary>
        private bool CheckSuccessInstalledDotNetFx()
        {
            string pathToKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
            int valueKey = 0;
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(pathToKey);
            if (regKey != null)
            {
                valueKey = Convert.ToInt32(regKey.GetValue("Release", 0));
            }
            if (valueKey == 0 || valueKey < 5)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Download loop run on UnbCodExtractThread. Each pass gets a fresh WebClient from
        /// GetWebClient, and the loop ends only when DownloadFile returns or DoWithWebError reports
        /// a Cancel. On success it sets LoadedInstallDotNetProcess before clearing the loop flag,
        /// so the polling timer sees the flag once the thread ends.
        /// </summary>
        private void IISCheckInstallation()
        {
            bool isDownloadFile = true;
            bool useDefaultProxy = false;
            bool checkProxy = false;
            bool noConnection = false;
            _proxyCredentials = new ProxyCredentials();
            _proxyCredentials.TopTextLabel = UiResources.GetText169();

            // After Thread.Abort, the empty ThreadAbortException catch does not keep the loop
            // going: the runtime raises the abort again at the end of that catch, so the thread
            // ends there.
            while (isDownloadFile)
            {
                try
                {
                    _client = GetWebClient(ref checkProxy, ref useDefaultProxy, ref noConnection);
                    _client.DownloadFile(_urlTogetDotNetFx452, _pathToTempDotNetFx452);
                    LoadedInstallDotNetProcess = true;
                    isDownloadFile = false;
                }
                catch (System.Threading.ThreadAbortException)
                {
                }
                catch (WebException we)
                {
                    // Cast to HttpWebResponse, this is null when the failure produced no HTTP
                    // response, for example a name lookup or connection error. That case goes
                    // straight to the retry prompt.
                    HttpWebResponse objErrorResponse = (HttpWebResponse)we.Response;
                    _client.Dispose();
                    Trace.TraceError("[Download_Error]Exception caught: Message: " + we.Message);
                    Trace.TraceError("[Download_Error]Exception caught: StackTrace: " + we.StackTrace);
                    // _manuallyDownload is checked before and after a 3-second pause, so a manual
                    // file choice that starts during the pause also skips the prompt.
                    // isDownloadFile then stays true, and the loop tries again unless the thread
                    // is aborted.
                    if (!_manuallyDownload)
                    {
                        Thread.Sleep(3000);
                        if (!_manuallyDownload)
                        {
                            if (objErrorResponse != null)
                            {
                                // Proxy authentication (407) flow. The first 407 with no
                                // remembered choice sets checkProxy, so the next pass shows the
                                // proxy dialog. If a 407 repeats after OK without "remind",
                                // nothing changes and the dialog shows again. Once noConnection is
                                // set, by "remind" or by cancelling with "remind", a 407 goes to
                                // the retry prompt.
                                if (objErrorResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                                {
                                    if (!checkProxy && !noConnection)
                                    {
                                        checkProxy = true;
                                    }
                                    else
                                        if (!checkProxy && noConnection)
                                        {
                                            isDownloadFile = DoWithWebError(we, _manuallyDownload);
                                        }
                                        else
                                            if (checkProxy)
                                            {
                                                if (noConnection)
                                                {
                                                    isDownloadFile = DoWithWebError(we, _manuallyDownload);
                                                }
                                            }
                                   
                                }
                                else
                                {
                                    isDownloadFile = DoWithWebError(we, _manuallyDownload);
                                }
                            }
                            else
                            {
                                isDownloadFile = DoWithWebError(we, _manuallyDownload);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Non-web failures, such as a file write error on the target path, always go
                    // to the retry prompt after the same pause and manual-download checks.
                    _client.Dispose();
                    Trace.TraceError("[Download_Error]Exception caught: Message: " + ex.Message);
                    Trace.TraceError("[Download_Error]Exception caught: StackTrace: " + ex.StackTrace);
                    if (!_manuallyDownload)
                    {
                        Thread.Sleep(3000);
                        if (!_manuallyDownload)
                        {
                            isDownloadFile = DoWithWebError(ex, _manuallyDownload);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread; when it is called from the download thread it marshals itself
        /// with Invoke and returns the boxed result. Retry returns true so the loop tries again.
        /// Cancel during an automatic download stores the error, marks the wizard as failed and
        /// returns false, which ends the loop. The timer then finds no loaded file and opens Finish
        /// with this error. Cancel during a manual choice returns true.
        /// </summary>
        private bool DoWithWebError(Exception ex, bool manuallyDownload)
        {
            if (InvokeRequired)
            {
                return (bool)Invoke(new Func<Exception, bool, bool>(DoWithWebError), ex, manuallyDownload);
            }

            DialogResult results = MessageBox.Show(this, string.Format(UiResources.GetText193(), ex.Message), UiResources.GetText215(), MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (results == DialogResult.Cancel)
            {
                if (!manuallyDownload)
                {
                    _exFlag = true;
                    _exMessage = string.Format(UiResources.GetText193(), ex.Message);
                    _exStackTrace = ex.StackTrace;
                    GetWizard().Success = false;
                    GetWizard().InstallSuccess = false;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Always starts from a client that uses the default credentials. The proxy dialog is shown
        /// only when checkProxy is set and noConnection is not. Because this runs on the download
        /// thread, the dialog is shown through Invoke. On OK, the remind state goes into
        /// noConnection, and a proxy returned by the dialog settings replaces the default one
        /// together with its credentials.
        /// </summary>
        private WebClient GetWebClient(ref bool checkProxy, ref bool useDefaultProxy, ref bool noConnection)
        {
            WebClient client = new WebClient();
            WebProxy rs = null;
            client.UseDefaultCredentials = true;
            if (checkProxy && noConnection==false)
            {
                if (DialogResult.OK == (DialogResult)Invoke(new Func<DialogResult>(() => _proxyCredentials.ShowDialog(this))))
                {
                    noConnection = _proxyCredentials.IsCheckedRemind;
                    rs = _proxyCredentials.Settings.GetProxy();
                    if (rs != null)
                    {
                        client.UseDefaultCredentials = false;
                        client.Proxy = rs;
                        client.Proxy.Credentials = rs.Credentials;
                    }
                }
                else
                {
                    // On a dialog Cancel with "remind" checked, checkProxy is cleared. Later
                    // passes then skip the dialog, and a further 407 goes to the retry prompt.
                    noConnection = _proxyCredentials.IsCheckedRemind;
                    if (noConnection)
                    {
                        checkProxy = false;
                    }

                }
            }
            return client;
        }

        /// <summary>
        /// The download-layout link lets the user supply the installer file instead of waiting for
        /// the download.
        /// </summary>
        private void linkClickAddDotNetManuallyProgress_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddDotNetManually();
        }

        /// <summary>
        /// Holds _manuallyDownload true while its dialogs are open, so the download loop does not
        /// show its own retry prompt meanwhile; every exit path clears the flag again. An accepted
        /// file replaces the download only when the download thread is still alive. The thread is
        /// then aborted, and the polling timer sees a dead thread with LoadedInstallDotNetProcess
        /// set and starts installing the chosen file.
        /// </summary>
        private void AddDotNetManually()
        {
            _manuallyDownload = true;
            string s = string.Empty;
            DialogResult dialogResult = MessageBox.Show(this, UiResources.GetText148(), StringResources.GetText1(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            if (dialogResult == DialogResult.OK)
            {
                dialogResult = AddDotNetDialogBox.ShowDialog(this);
                if (dialogResult == DialogResult.OK)
                {
                    s = AddDotNetDialogBox.FileName;
                    try
                    {
                        // CheckFileDotNet accepts an exact size match at once; a file of any other
                        // size is accepted only if the user confirms a warning.
                        bool chekedfile = CheckFileDotNet(s);
                        if (chekedfile)
                        {
                            if (UnbCodExtractThread.IsAlive)
                            {
                                _manuallyDownload = false;
                                _pathToTempDotNetFx452 = s;
                                LoadedInstallDotNetProcess = true;
                                // The path and the loaded flag are set before Abort. When the
                                // timer next sees the thread dead, it therefore installs this file
                                // instead of reporting a failed download.
                                UnbCodExtractThread.Abort();
                            }
                            else
                            {
                                _manuallyDownload = false;
                            }

                        }
                        else
                        {
                            _manuallyDownload = false;
                        }

                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ResourceLookup.GetResourceString(631205676) + ex.Message + ResourceLookup.GetResourceString(631196643) + ex.StackTrace);
                        _manuallyDownload = false;
                    }

                }
                else
                {
                    _manuallyDownload = false;
                    return;
                }
            }
            else
            {
                _manuallyDownload = false;
            }
        }

        /// <summary>
        /// Runs on InstallThread. It starts the file at _pathToTempDotNetFx452 with _arguments and
        /// waits for it to exit. Exit code 0 leads to extra setup: FixRuntimeConfiguration on
        /// 2012Server / 2012ServerR2, or the 32-bit appcmd handler unlock on other X64 systems.
        /// LoadedInstallDotNetProcess ends up true only on that path. A nonzero exit or any
        /// exception clears it and fills _exFlag and _exMessage for CheckInstallProcess.
        /// </summary>
        private void IISCheckInstallationProcess()
        {
            int exitCodeInstall;
            string errMessage, message;
            try
            {
                _proProcessDotNetFx46 = new System.Diagnostics.Process();
                _proProcessDotNetFx46.StartInfo.FileName = _pathToTempDotNetFx452;
                _proProcessDotNetFx46.StartInfo.Arguments = _arguments;
                _proProcessDotNetFx46.Start();
                _proProcessDotNetFx46.WaitForExit();
                exitCodeFromInstall = _proProcessDotNetFx46.ExitCode;
                exitCodeInstall = _proProcessDotNetFx46.ExitCode;
                if (exitCodeInstall == 0)
                {
                    if (string.Compare(GetWizard().OpSystem, "2012Server", true) == 0 || string.Compare(GetWizard().OpSystem, "2012ServerR2", true) == 0)
                    {
                        // FixRuntimeConfiguration logs its own XML errors. An exception from its
                        // final process start, however, reaches the catch below and marks the run
                        // failed even though the installer returned 0.
                        FixRuntimeConfiguration();
                    }
                    else
                    {
                        if (GetWizard().OSBit == OSBits.Platform.X64)
                        {
                            string pathToWinSys = System.Environment.GetEnvironmentVariable("SystemRoot");
                             string pathFileinstalrootx64 = pathToWinSys + "\\SysWOW64\\inetsrv\\appcmd.exe";
                             if (File.Exists(pathFileinstalrootx64))
                             {
                                 Process process = new Process();
                                 process.StartInfo.FileName = pathFileinstalrootx64;
                                 // Unlocks the handlers section with the 32-bit appcmd. A nonzero
                                 // exit is only traced and does not change the result.
                                 process.StartInfo.Arguments = "unlock CONFIG /SECTION:handlers";
                                 process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                 process.StartInfo.CreateNoWindow = true;
                                 process.Start();
                                 process.WaitForExit();
                                 if (process.ExitCode != 0)
                                 {
                                     Trace.TraceWarning(ResourceLookup.GetResourceString(631166650) + process.ExitCode.ToString());
                                     HResultConvertToMessage converter = new HResultConvertToMessage();
                                     string msg = converter.GetMessage(process.ExitCode);
                                     Trace.TraceWarning(ResourceLookup.GetResourceString(631166466) + msg);
                                 }
                             }
                             else
                             {
                                 Trace.TraceWarning(ResourceLookup.GetResourceString(631216357) + pathFileinstalrootx64);
                             }
                        }
                    }

                }

                else
                {
                    // Cleared so that CheckInstallProcess takes its error path with the details
                    // stored below.
                    LoadedInstallDotNetProcess = false;
                    Trace.TraceWarning(ResourceLookup.GetResourceString(631166930) + exitCodeInstall.ToString());
                    try
                    {
                        HResultConvertToMessage converter = new HResultConvertToMessage();
                        message = converter.GetMessage(exitCodeInstall);
                        Trace.TraceWarning(ResourceLookup.GetResourceString(631166857) + message);
                        _exFlag = true;
                        exitCodeFromInstall = exitCodeInstall;
                        // The converter's text is preferred. When it is empty, or the conversion
                        // throws, a generic resource text with the numeric exit code is used
                        // instead.
                        if (!string.IsNullOrEmpty(message))
                        {
                            _exMessage = message;
                        }
                        else
                        {
                            _exMessage = ResourceLookup.GetResourceString(631166930) + exitCodeInstall.ToString();
                        }
                    }
                    catch
                    {
                        _exMessage = ResourceLookup.GetResourceString(631166930) + exitCodeInstall.ToString();
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                LoadedInstallDotNetProcess = false;
                Trace.TraceWarning(ResourceLookup.GetResourceString(631166796) + ex.ToString());
                errMessage = ex.Message;
                Trace.TraceWarning(ResourceLookup.GetResourceString(631166857) + errMessage);
                _exFlag = true;
                _exMessage = errMessage;
                return;
            }

            // Reached only after an exit code of 0 and the extra setup, both without an exception.
            LoadedInstallDotNetProcess = true;
        }

        /// <summary>
        /// Looks for a configuration file under the ProgramFiles folder, with the path pieces taken
        /// from resource strings. If it is missing there, it tries again after appending a suffix
        /// to ProgramFiles, unless that path already contains one of two resource strings. In the
        /// found file, the first runtime element must end up with a
        /// UseLegacyV2RuntimeActivationPolicy child with enabled="true"; the attribute, the
        /// element, or a whole runtime element is added as needed. Afterwards a program named by a
        /// resource string always runs, hidden, whether the XML step succeeded, was skipped or
        /// threw.
        /// </summary>
        private void FixRuntimeConfiguration()
        {
            string pathToConfigFile = string.Empty;
            bool IsExists;
            try
            {
                pathToConfigFile = System.Environment.GetEnvironmentVariable("ProgramFiles");
                if (!string.IsNullOrEmpty(pathToConfigFile))
                {
                    pathToConfigFile = Path.Combine(pathToConfigFile, ResourceLookup.GetResourceString(631166729));
                    pathToConfigFile = pathToConfigFile + ResourceLookup.GetResourceString(631165130);
                    IsExists = false;
                    if (File.Exists(pathToConfigFile))
                    {
                        IsExists = true;
                    }
                    else
                    {
                        pathToConfigFile = System.Environment.GetEnvironmentVariable("ProgramFiles");
                        if (!pathToConfigFile.Contains(ResourceLookup.GetResourceString(631236324)) && !pathToConfigFile.Contains(ResourceLookup.GetResourceString(631165156)))
                        {
                            pathToConfigFile = pathToConfigFile + ResourceLookup.GetResourceString(631165160);
                        }
                        pathToConfigFile = Path.Combine(pathToConfigFile, ResourceLookup.GetResourceString(631166729));
                        pathToConfigFile = pathToConfigFile + ResourceLookup.GetResourceString(631165130);
                        IsExists = File.Exists(pathToConfigFile);
                    }

                    if (IsExists)
                    {
                        bool changed = false;
                        XmlDocument xmlDoc = new XmlDocument();
                        // With a null XmlResolver, Load does not fetch external DTDs or entities
                        // referenced by the file.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(pathToConfigFile);
                        XmlNodeList parentNodes = xmlDoc.GetElementsByTagName("runtime");
                        if (parentNodes != null)
                        {
                            if (parentNodes.Count > 0)
                            {
                                bool flagHostingTagInConfigFile = false;
                                bool flagHostingAttribute = false;
                                // Only the direct children of the first runtime element are
                                // examined, and names are compared without case. An existing
                                // element spelled with other casing is therefore updated rather
                                // than duplicated.
                                foreach (XmlNode n in parentNodes.Item(0).ChildNodes)
                                {
                                    if (string.Compare(n.Name, "UseLegacyV2RuntimeActivationPolicy", true) == 0)
                                    {
                                        flagHostingTagInConfigFile = true;
                                        XmlAttributeCollection attrHosting = n.Attributes;
                                        if (attrHosting != null)
                                        {
                                            foreach (XmlAttribute att in attrHosting)
                                            {
                                                if (string.Compare(att.Name, "enabled", true) == 0)
                                                {
                                                    // An existing enabled attribute is set to "true" and
                                                    // counted as a change even when it already held
                                                    // "true", so the file is saved in that case as well.
                                                    att.Value = "true";
                                                    flagHostingAttribute = true;
                                                    changed = true;
                                                    break;
                                                }
                                            }
                                            // The element exists but has no enabled attribute, so
                                            // one is appended with the value "true".
                                            if (!changed && !flagHostingAttribute)
                                            {
                                                XmlAttribute attributeHosting = xmlDoc.CreateAttribute("enabled");
                                                attributeHosting.Value = "true";
                                                n.Attributes.Append(attributeHosting);
                                                changed = true;
                                            }
                                        }
                                    }
                                }
                                // No matching element was found, so a new one with enabled="true"
                                // is appended to the first runtime element.
                                if (flagHostingTagInConfigFile == false)
                                {
                                    XmlNode nNodet = xmlDoc.CreateNode(XmlNodeType.Element, "UseLegacyV2RuntimeActivationPolicy", null);
                                    XmlAttribute attributenNodet = xmlDoc.CreateAttribute("enabled");
                                    attributenNodet.Value = "true";
                                    nNodet.Attributes.Append(attributenNodet);
                                    parentNodes.Item(0).AppendChild(nNodet);
                                    changed = true;
                                }
                                if (changed)
                                {
                                    xmlDoc.Save(pathToConfigFile);
                                }
                            }
                            else
                            {
                                // With no runtime element in the file, a new runtime element
                                // holding the policy element is appended to the first
                                // configuration element. If the file has no configuration element,
                                // nothing is saved.
                                XmlAttribute attributenNode = xmlDoc.CreateAttribute("enabled");
                                attributenNode.Value = "true";
                                XmlNode nNode = xmlDoc.CreateNode(XmlNodeType.Element, "UseLegacyV2RuntimeActivationPolicy", null);
                                nNode.Attributes.Append(attributenNode);
                                XmlNode nextparentNode = xmlDoc.CreateNode(XmlNodeType.Element, "runtime", null);
                                nextparentNode.AppendChild(nNode);
                                XmlNodeList newparentNodes = xmlDoc.GetElementsByTagName("configuration");
                                if (newparentNodes != null && newparentNodes.Count != 0)
                                {
                                    newparentNodes.Item(0).AppendChild(nextparentNode);
                                    xmlDoc.Save(pathToConfigFile);
                                }
                            }
                        }
                        else
                        {
                            // Same construction as the branch above, for a null element list.
                            XmlAttribute attributenNode = xmlDoc.CreateAttribute("enabled");
                            attributenNode.Value = "true";
                            XmlNode nNode = xmlDoc.CreateNode(XmlNodeType.Element, "UseLegacyV2RuntimeActivationPolicy", null);
                            nNode.Attributes.Append(attributenNode);
                            XmlNode nextparentNode = xmlDoc.CreateNode(XmlNodeType.Element, "runtime", null);
                            nextparentNode.AppendChild(nNode);
                            XmlNodeList newparentNodes = xmlDoc.GetElementsByTagName("configuration");
                            if (newparentNodes != null && newparentNodes.Count != 0)
                            {
                                newparentNodes.Item(0).AppendChild(nextparentNode);
                                xmlDoc.Save(pathToConfigFile);
                            }
                        }
                    }
                    else
                    {
                        Trace.TraceWarning(ResourceLookup.GetResourceString(631165030) + pathToConfigFile);
                    }
                }
                else
                {
                    Trace.TraceWarning(ResourceLookup.GetResourceString(631165052) + pathToConfigFile);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ResourceLookup.GetResourceString(631164938) + ex.ToString());
            }

            Process regproc = new Process();
            regproc.StartInfo.FileName = ResourceLookup.GetResourceString(631164974);
            regproc.StartInfo.CreateNoWindow = true;
            regproc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            regproc.Start();
            regproc.WaitForExit();
            // A nonzero exit is traced with its converted message and is not reported to the
            // caller.
            if (regproc.ExitCode != 0)
            {
                Trace.TraceWarning(ResourceLookup.GetResourceString(631164991) + regproc.ExitCode.ToString());
                HResultConvertToMessage converter = new HResultConvertToMessage();
                string msg = converter.GetMessage(regproc.ExitCode);
                Trace.TraceWarning(ResourceLookup.GetResourceString(631165392) + msg);
            }
        }

        /// <summary>
        /// Timer callback for the install phase, marshalled onto the UI thread like
        /// CheckUnbCodExtractProcess. It waits until InstallThread has ended. A loaded run with
        /// exit code 0 marks the wizard successful and enables Back, Next and the close button. A
        /// loaded run with another exit code goes to Finish with a message containing that code.
        /// Otherwise the stored error, when there is one, is copied to Wizard before Finish opens.
        /// </summary>
        private void CheckInstallProcess(object state)
        {
            if (prDownloadProgress.InvokeRequired)
            {
                InstallProgressCallback callback = CheckInstallProcess;
                Invoke(callback, state);
            }
            else
            {
                if (!InstallThread.IsAlive)
                {
                    // The timer is disposed first, so the result below is handled only once.
                    TimerTrackingInstall.Dispose();
                    if (LoadedInstallDotNetProcess)
                    {
                        prDownloadProgress.Style = ProgressBarStyle.Blocks;
                        prDownloadProgress.Value = 100;
                        if (exitCodeFromInstall == 0)
                        {
                            GetWizard().Success = true;
                            GetWizard().InstallSuccess = true;
                            lblOtherInformation.Visible = true;
                            lblInstallDotNetProgressLbl.Text = UiResources.GetText58();
                            ControlForm.EnabledCloseButton(this.Handle);
                            SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
                            return;
                        }
                        GetWizard().Success = false;
                        Wizard.CommonMessage = string.Format(UiResources.GetText51(), exitCodeFromInstall.ToString());
                        GetWizard().SetActivePage(WizardPages.Finish);
                        return;
                    }
                    GetWizard().Success = false;
                    // When _exFlag is false, Finish opens without exception details; only Success
                    // is set to false.
                    if (_exFlag)
                    {
                        Wizard.ExFlag = _exFlag;
                        Wizard.ExMessage = _exMessage;
                        Wizard.ExStackTrace = _exStackTrace;
                    }
                    GetWizard().SetActivePage(WizardPages.Finish);
                }
            }
        }

        /// <summary>
        /// An exact length match with FilesPackedWindowsUpdateAgent is accepted without asking. Any
        /// other size shows a warning: OK accepts the file anyway and Cancel rejects it. For
        /// example, a 1000-byte file triggers the warning.
        /// </summary>
        private bool CheckFileDotNet(string fileName)
        {
            FileInfo file = new FileInfo(fileName);
            if (FilesPackedWindowsUpdateAgent == file.Length)
            {
                return true;
            }
            DialogResult result = MessageBox.Show(this, UiResources.GetText194(), UiResources.GetText215(), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (result == DialogResult.OK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Strips the first 8 characters from the wizard's product name when it starts with a
        /// resource prefix, compared without case. It then gets or creates the registry key through
        /// DB_Utils. If the named value is missing, it is written as 1 through Registry.SetValue
        /// using the key's full name. Returns true whenever a key was obtained.
        /// </summary>
        private bool EnsureWorkedRegistryKey()
        {
            string productName = string.Empty;
            if (GetWizard().ProdName.StartsWith(ResourceLookup.GetResourceString(631231706), StringComparison.CurrentCultureIgnoreCase))
            {
                productName = GetWizard().ProdName.Remove(0, 8);
            }
            else
            {
                productName = GetWizard().ProdName;
            }
            RegistryKey regKey = DB_Utils.GetOrCreateWorkedRegistryKey(productName, _workedRegistrySubKey);
            if (regKey != null)
            {
                object value = regKey.GetValue(ResourceLookup.GetResourceString(631231537));
                if (value == null)
                {
                    string keyName = regKey.Name;
                    Registry.SetValue(keyName, ResourceLookup.GetResourceString(631231537), 1);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// First reads the named value through the default registry view. On X86, or when the value
        /// is found, that result is returned directly. On X64 with nothing found, it opens the key
        /// again through RegistryX64 in the 64-bit view. There, code 2 (key absent) returns false
        /// together with its code. Any other open failure sets errorCode and errorMessage, then
        /// throws into the local catch, which logs it and returns false; the caller rethrows based
        /// on the code.
        /// </summary>
        private bool IsLocalDbInstalled(bool workedKeyExists, ref string errorMessage, ref int errorCode)
        {
            string pathToKey = ResourceLookup.GetResourceString(631165437);
            bool installed = false;
            try
            {
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(pathToKey);
                if (regKey != null)
                {
                    object value = regKey.GetValue(ResourceLookup.GetResourceString(631165347));
                    if (value != null)
                    {
                        installed = true;
                    }
                    else
                    {
                        installed = false;
                    }
                }
                if (GetWizard().OSBit == OSBits.Platform.X86 || installed)
                {
                    errorMessage = string.Empty;
                    return installed;
                }
                if (GetWizard().OSBit == OSBits.Platform.X64)
                {
                    RegistryX64 rgX64 = new RegistryX64(RegistryHive.LocalMachine, pathToKey,
                        RegistryX64.ACCESS_REGISTRY.READ_CONTROL |
                        RegistryX64.ACCESS_REGISTRY.KEY_QUERY_VALUE |
                        RegistryX64.ACCESS_REGISTRY.KEY_ENUMERATE_SUB_KEYS |
                        RegistryX64.ACCESS_REGISTRY.KEY_WOW64_64KEY);
                    // With the 64-bit key open, the result depends only on whether the value
                    // exists, and the error outputs keep their incoming values.
                    if (rgX64.OpenedKey != null)
                    {
                        RegistryKey regKeyX64 = rgX64.OpenedKey;
                        object valueX64 = regKeyX64.GetValue(ResourceLookup.GetResourceString(631165347));
                        if (valueX64 != null)
                        {
                            return true;
                        }
                        return false;
                    }
                    if (rgX64.ErrorCode == 2)
                    {
                        errorMessage = rgX64.ErrorMessage;
                        errorCode = rgX64.ErrorCode;
                        Trace.TraceInformation(errorMessage);
                        return false;
                    }
                    errorMessage = rgX64.ErrorMessage;
                    errorCode = rgX64.ErrorCode;
                    throw new Exception(rgX64.ErrorMessage);
                }
                // Reached only when OSBit is neither X86 nor X64.
                errorCode = 0;
                errorMessage = string.Empty;
                return installed;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ResourceLookup.GetResourceString(631165370) + ex.Message);
                Trace.TraceError(ResourceLookup.GetResourceString(631165268) + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Clears all four warning flags, so a later visit starts silent again. If a worker thread
        /// is alive, the user is asked to confirm. Yes aborts the running threads, disposes their
        /// timers and navigates to a page named by a resource string. No cancels the navigation.
        /// With no prompt shown (result None), the page goes to the same named page.
        /// </summary>
        private void StepTwoPage_WizardBack(object sender, WizardPageEventArgs e)
        {
            _accountMessageShown = false;
            _dotNetMessageShown = false;
            _localDbMessageShown = false;
            _netFxMessageShown = false;
            DialogResult result = DialogResult.None;
            if (UnbCodExtractThread != null || InstallThread != null)
            {
                if (UnbCodExtractThread.IsAlive || InstallThread.IsAlive)
                {
                    result = MessageBox.Show(this, UiResources.GetText49(), StringResources.GetText1(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                }
            }
            if (result == DialogResult.Yes)
            {
                if (UnbCodExtractThread != null && UnbCodExtractThread.IsAlive)
                {
                    UnbCodExtractThread.Abort();
                    TimerTrackingUnbCodExtract.Dispose();
                }
                if (InstallThread != null && InstallThread.IsAlive)
                {
                    InstallThread.Abort();
                    TimerTrackingInstall.Dispose();
                }
                SetWizardButtons(WizardButtons.None);
                e.NewPage = ResourceLookup.GetResourceString(631196671);
            }
            if (result == DialogResult.No)
            {
                e.Cancel = true;
            }
            if (result == DialogResult.None)
            {
                SetWizardButtons(WizardButtons.None);
                e.NewPage = ResourceLookup.GetResourceString(631196671);
            }
        }

        /// <summary>
        /// Always answers the cancel query with Cancel = true. It clears the warning flags, aborts
        /// any live worker thread, disposes its timer, and turns the window's close button back on.
        /// </summary>
        private void StepTwoPage_QueryCancel(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            _accountMessageShown = false;
            _dotNetMessageShown = false;
            _localDbMessageShown = false;
            _netFxMessageShown = false;
            if (UnbCodExtractThread != null && UnbCodExtractThread.IsAlive)
            {
                UnbCodExtractThread.Abort();
                TimerTrackingUnbCodExtract.Dispose();
            }
            if (InstallThread != null && InstallThread.IsAlive)
            {
                InstallThread.Abort();
                TimerTrackingInstall.Dispose();
            }
            ControlForm.EnabledCloseButton(this.Handle);
        }

        /// <summary>
        /// Once IIS installation has started, Next goes to the page named by the same resource
        /// string as this page's Name in InitializeComponent. The page is therefore shown again and
        /// SetActive re-runs its checks. Otherwise only the buttons are cleared and the wizard's
        /// default navigation applies.
        /// </summary>
        private void StepTwoPage_WizardNext(object sender, WizardPageEventArgs e)
        {
            if (_iisInstallStarted)
            {
                SetWizardButtons(WizardButtons.None);
                e.NewPage = ResourceLookup.GetResourceString(631166602);
                return;
            }
            SetWizardButtons(WizardButtons.None);
        }

        /// <summary>
        /// Opens a UI-resource target with Process.Start, chosen by OpSystem; only the two 2012
        /// names map to a target. Any exception from the start is ignored.
        /// </summary>
        private void lblReference_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            lblReference.LinkVisited = true;
            try
            {
                if (GetWizard().OpSystem == "2012Server")
                {
                    Process.Start(UiResources.GetText147());
                }
                if (GetWizard().OpSystem == "2012ServerR2")
                {
                    Process.Start(UiResources.GetText146());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Releases the designer component container when one was created, then lets the base class
        /// dispose the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: creates and places the controls, takes their names and most texts from
        /// resource strings, and binds the two link handlers and the four page events that drive
        /// all of this page's behavior.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblInstallDotNetLbl = new System.Windows.Forms.Label();
            this.prDownloadProgress = new System.Windows.Forms.ProgressBar();
            this.lblInstallDotNetProgressLbl = new System.Windows.Forms.Label();
            this.lblOtherInformation = new System.Windows.Forms.Label();
            this.linkWinXpPostLink = new System.Windows.Forms.LinkLabel();
            this.AddDotNetDialogBox = new System.Windows.Forms.OpenFileDialog();
            this.lblTopTaskName = new System.Windows.Forms.Label();
            this.lblInstallDotNetInfoLbl = new System.Windows.Forms.Label();
            this.lblCheckIIS = new System.Windows.Forms.Label();
            this.lblCheckASP = new System.Windows.Forms.Label();
            this.lblReference = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // lblInstallDotNetLbl
            // 
            this.lblInstallDotNetLbl.Font = new System.Drawing.Font(ResourceLookup.GetResourceString(631239789), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblInstallDotNetLbl.Location = new System.Drawing.Point(170, 12);
            this.lblInstallDotNetLbl.Name = ResourceLookup.GetResourceString(631213617);
            this.lblInstallDotNetLbl.Size = new System.Drawing.Size(311, 32);
            this.lblInstallDotNetLbl.TabIndex = 36;
            this.lblInstallDotNetLbl.Text = ResourceLookup.GetResourceString(631165283);
            // 
            // prDownloadProgress
            // 
            this.prDownloadProgress.BackColor = System.Drawing.SystemColors.Control;
            this.prDownloadProgress.Location = new System.Drawing.Point(174, 97);
            this.prDownloadProgress.Name = ResourceLookup.GetResourceString(631165194);
            this.prDownloadProgress.Size = new System.Drawing.Size(283, 23);
            this.prDownloadProgress.Step = 1;
            this.prDownloadProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.prDownloadProgress.TabIndex = 37;
            // 
            // lblInstallDotNetProgressLbl
            // 
            this.lblInstallDotNetProgressLbl.Location = new System.Drawing.Point(172, 83);
            this.lblInstallDotNetProgressLbl.Name = ResourceLookup.GetResourceString(631165223);
            this.lblInstallDotNetProgressLbl.Size = new System.Drawing.Size(310, 30);
            this.lblInstallDotNetProgressLbl.TabIndex = 38;
            this.lblInstallDotNetProgressLbl.Text = ResourceLookup.GetResourceString(631165233);
            // 
            // lblOtherInformation
            // 
            this.lblOtherInformation.Location = new System.Drawing.Point(172, 299);
            this.lblOtherInformation.Name = ResourceLookup.GetResourceString(631214026);
            this.lblOtherInformation.Size = new System.Drawing.Size(274, 30);
            this.lblOtherInformation.TabIndex = 40;
            this.lblOtherInformation.Text = ResourceLookup.GetResourceString(631165664);
            this.lblOtherInformation.Visible = false;
            // 
            // linkWinXpPostLink
            // 
            this.linkWinXpPostLink.AutoSize = true;
            this.linkWinXpPostLink.Location = new System.Drawing.Point(187, 131);
            this.linkWinXpPostLink.Name = ResourceLookup.GetResourceString(631165596);
            this.linkWinXpPostLink.Size = new System.Drawing.Size(54, 13);
            this.linkWinXpPostLink.TabIndex = 41;
            this.linkWinXpPostLink.TabStop = true;
            this.linkWinXpPostLink.Text = ResourceLookup.GetResourceString(631165610);
            this.linkWinXpPostLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkClickAddDotNetManuallyProgress_LinkClicked);
            // 
            // AddDotNetDialogBox
            // 
            this.AddDotNetDialogBox.Filter = ResourceLookup.GetResourceString(631165509);
            // 
            // lblTopTaskName
            // 
            this.lblTopTaskName.Font = new System.Drawing.Font(ResourceLookup.GetResourceString(631239789), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblTopTaskName.Location = new System.Drawing.Point(171, 12);
            this.lblTopTaskName.Name = ResourceLookup.GetResourceString(631165530);
            this.lblTopTaskName.Size = new System.Drawing.Size(310, 310);
            this.lblTopTaskName.TabIndex = 43;
            // 
            // lblInstallDotNetInfoLbl
            // 
            this.lblInstallDotNetInfoLbl.AutoSize = true;
            this.lblInstallDotNetInfoLbl.Location = new System.Drawing.Point(240, 131);
            this.lblInstallDotNetInfoLbl.Name = ResourceLookup.GetResourceString(631239205);
            this.lblInstallDotNetInfoLbl.Size = new System.Drawing.Size(220, 13);
            this.lblInstallDotNetInfoLbl.TabIndex = 44;
            this.lblInstallDotNetInfoLbl.Text = ResourceLookup.GetResourceString(631165552);
            // 
            // lblCheckIIS
            // 
            this.lblCheckIIS.Location = new System.Drawing.Point(172, 92);
            this.lblCheckIIS.Name = ResourceLookup.GetResourceString(631165487);
            this.lblCheckIIS.Size = new System.Drawing.Size(310, 168);
            this.lblCheckIIS.TabIndex = 45;
            this.lblCheckIIS.Text = ResourceLookup.GetResourceString(631165487);
            // 
            // lblCheckASP
            // 
            this.lblCheckASP.Location = new System.Drawing.Point(172, 56);
            this.lblCheckASP.Name = ResourceLookup.GetResourceString(631165500);
            this.lblCheckASP.Size = new System.Drawing.Size(309, 36);
            this.lblCheckASP.TabIndex = 46;
            this.lblCheckASP.Text = ResourceLookup.GetResourceString(631230572);
            // 
            // lblReference
            // 
            this.lblReference.AutoSize = true;
            this.lblReference.Location = new System.Drawing.Point(172, 180);
            this.lblReference.Name = ResourceLookup.GetResourceString(631212680);
            this.lblReference.Size = new System.Drawing.Size(99, 13);
            this.lblReference.TabIndex = 47;
            this.lblReference.TabStop = true;
            this.lblReference.Text = StringResources.GetText6();
            this.lblReference.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblReference_LinkClicked);
            // 
            // StepTwoPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.lblReference);
            this.Controls.Add(this.lblInstallDotNetInfoLbl);
            this.Controls.Add(this.linkWinXpPostLink);
            this.Controls.Add(this.lblOtherInformation);
            this.Controls.Add(this.prDownloadProgress);
            this.Controls.Add(this.lblInstallDotNetLbl);
            this.Controls.Add(this.lblInstallDotNetProgressLbl);
            this.Controls.Add(this.lblCheckIIS);
            this.Controls.Add(this.lblCheckASP);
            this.Controls.Add(this.lblTopTaskName);
            this.Name = ResourceLookup.GetResourceString(631166602);
            this.Size = new System.Drawing.Size(497, 334);
            this.WizardBack += new WizardPageEventHandler(this.StepTwoPage_WizardBack);
            this.QueryCancel += new System.ComponentModel.CancelEventHandler(this.StepTwoPage_QueryCancel);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.StepTwoPage_SetActive);
            this.WizardNext += new WizardPageEventHandler(this.StepTwoPage_WizardNext);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Both delegates match the timer callback signature, so CheckInstallProcess and
        /// CheckUnbCodExtractProcess can pass themselves to Invoke to re-run on the UI thread.
        /// </summary>
        private delegate void InstallProgressCallback(object state);
        private delegate void DownloadProgressCallback(object state);
    }
}
