/*
 * Groups helpers for report handling: building a per-provider report path and optionally creating
 * its folder, opening a report file, choosing a report extension, and finding the configuration
 * repository, which for the full version means loading a helper type from an assembly. Static
 * classes forward resource strings and bitmaps, and a small dialog collects a name, checking it
 * through an injected validator before OK can close it. The parts share no state beyond the
 * dialog's own fields.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Windows.Forms;
using System.Drawing;

using PrivaLio;

namespace sessioninterfaces
{
    /// <summary>
    /// Описание контракта обработки отчетов
    /// </summary>    
    public class Reporting
    {
        /// <summary>
        /// Выдает полный путь файла отчета, в соответсвии с заданными правилами
        /// </summary>
        public static string ReportFilePath(string _EllaVanChangeReporterReportFolderPath, string providerDisplayName, string reportFileName)
        {

            // Delegates with createIfNotExists set to true, so this overload may create the
            // provider folder as a side effect.
            return ReportFilePath(_EllaVanChangeReporterReportFolderPath, providerDisplayName, reportFileName, true);
        }

        public static string ReportFilePath(string _EllaVanChangeReporterReportFolderPath, string providerDisplayName, string reportFileName, bool createIfNotExists)
        {


            // Example: folder C:\R, provider P and file a.x give C:\R\P\a.x; Path.Combine drops
            // the earlier parts when a later part is rooted.
            string reportDir = Path.Combine(_EllaVanChangeReporterReportFolderPath, providerDisplayName);

            // With createIfNotExists false the combined path is still returned even when the
            // provider folder does not exist.
            if ((createIfNotExists) && (!Directory.Exists(reportDir)))
            {
                Directory.CreateDirectory(reportDir);
            }

            return Path.Combine(reportDir, reportFileName);
        }




        /// <summary>
        /// Запускает приложение, ассоциированное с файлом
        /// </summary>          
        /// <param name="ReportFileName">Путь к файлу отчета</param>
        public static void ReportViewApplicationRun(string ReportFileName)
        {
            string strExt = System.IO.Path.GetExtension(ReportFileName);
            // Only an exact, case-sensitive match with AUX.iv_PGXLSX goes to the dedicated viewer;
            // every other extension takes the process path below.
            if (strExt == AUX.iv_PGXLSX)
            {
                ELM_Methods.RunELMReportFileViewer(ReportFileName);
            }
            else
            {
                // Only the file name is set; on .NET Framework UseShellExecute defaults to true,
                // so the shell opens the file with its associated application.
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = ReportFileName;
                Process p = new Process();
                p.StartInfo = psi;
                p.Start();
            }
        }

        public static string GetReportFileNameExtension(eSessionProvider prov_enum)
        {
            string retval = null;

            // The espEventManager case and the default both set AUX.iv_PGXLSX, so every provider
            // value yields the same extension.
            switch (prov_enum)
            {
                case eSessionProvider.espEventManager:
                    retval = AUX.iv_PGXLSX;
                    break;

                default:
                    retval = AUX.iv_PGXLSX;
                    break;
            }

            return retval;
        }
    }

    /// <summary>
    /// Описание контракта обработки расположения для хранения настроек и журналов ChangeReporter Server
    /// </summary>    
    public class Repository
    {
        /// <summary>
        /// Возвращает папку настроек и журналов ChangeReporter Server
        /// </summary>
        [Obsolete("для продуктов используйте метод str = EllaVan.ChangeReporterProviderLib.Shared_Methods.GetConfigurationRepositary(mbFullVersion). этот метод ТОЛЬКО для setup_action!!!")]
        public static string GetConfigurationRepositaryFromEMC(bool bFullVersion)
        {
            // An empty install path makes the two-argument overload take the core path from
            // Shared_Methods instead.
            return GetConfigurationRepositaryFromEMC(bFullVersion, string.Empty);
        }

        public static string GetConfigurationRepositaryFromEMC(bool bFullVersion, string prodInstalPath)
        {
            string refPath;
            // The default path is both the answer for the non-full version and the fallback when
            // the lookup below throws.
            string repoPath = Shared_Methods.GetConsoleDefaultRepositaryPath();

            // если не запущена полная версия, не зачем идти дальше - 
            // для пробной репозитория всегда одна и та же!
            if (!bFullVersion)
                return repoPath;

            try
            {
                // A null or empty install path falls back to Shared_Methods.GetEMC_CorePath;
                // either way AUX.iv_EMC_ASSSM is appended as the assembly file.
                if (string.IsNullOrEmpty(prodInstalPath))
                {
                    refPath = Path.Combine(
                        Shared_Methods.GetEMC_CorePath(),
                        AUX.iv_EMC_ASSSM);
                }
                else
                {
                    refPath = Path.Combine(
                        prodInstalPath,
                        AUX.iv_EMC_ASSSM);
                }


                string typeName = AUX.iv_EMC_INCMIH;
                // CreateInstanceFrom loads the assembly at refPath, creates the type named by
                // AUX.iv_EMC_INCMIH, and returns a handle that must be unwrapped to reach the
                // object.
                ObjectHandle handle = Activator.CreateInstanceFrom(refPath, typeName);

                // The cast requires the created object to implement INCMInstallationHelper; if it
                // does not, the exception lands in the catch below.
                INCMInstallationHelper ih = (INCMInstallationHelper)handle.Unwrap();
                repoPath = ih.Configuration_Settings_RepositorySettings_StoreDataPath;
                ih = null;

                Shared_Methods.Perform_GC();

                return repoPath;
            }
            catch (Exception ex)
            {
                // Any failure, whether in loading the assembly, creating the type, casting or
                // reading the property, is traced and the default path is returned instead of an
                // exception.
                System.Diagnostics.Trace.TraceError(AUX.iv_ERR_GETCF + ex.ToString());
                return repoPath;
            }
        }

        /// <summary>
        /// Uses the empty-install-path overload, so full-version callers go through the core-path
        /// lookup.
        /// </summary>
        public static string GetConfigurationRepositary(bool bFullVersion)
        {
            string str = GetConfigurationRepositaryFromEMC(bFullVersion);
            return str;
        }
    }

    /// <summary>
    /// Extends <see cref="sessioninterfaces.Resources">sessioninterfaces.Resources</see> class with some resources usefull for report viewer and session states
    /// </summary>
    public class ResourcesEx
    {
        /// <summary>
        /// Gets the message box caption
        /// </summary>
        public static string MessageBoxCaption
        {
            // Every member of this class only forwards to the Resources member of the same name
            // and keeps no value of its own.
            get { return Resources.MessageBoxCaption; }
        }

        /// <summary>
        /// Gets the cannot open dialog message
        /// </summary>
        public static string CannotOpenDialogMessage
        {
            get { return Resources.CannotOpenDialogMessage; }
        }

        /// <summary>
        /// Gets the cannot run command message
        /// </summary>
        public static string CannotRunCommandMessage
        {
            get { return Resources.CannotRunCommandMessage; }
        }

        /// <summary>
        /// Gets the session label
        /// </summary>
        public static string SessionLabel
        {
            get { return Resources.SessionLabel; }
        }

        /// <summary>
        /// Gets the success session status
        /// </summary>
        public static string SuccessStatus
        {
            get { return Resources.SuccessStatus; }
        }

        /// <summary>
        /// Gets the error session status
        /// </summary>
        public static string ErrorStatus
        {
            get { return Resources.ErrorStatus; }
        }

        /// <summary>
        /// Gets the warning session status
        /// </summary>
        public static string WarningStatus
        {
            get { return Resources.WarningStatus; }
        }

        /// <summary>
        /// Gets a session status message when query dates does not fall into session range
        /// </summary>
        public static string DatesNotFall
        {
            get { return Resources.DatesNotFall; }
        }

        /// <summary>
        /// Gets an bitmap of success report status
        /// </summary>
        public static Bitmap Success
        {
            get { return Resources.Success; }
        }

        /// <summary>
        /// Gets an bitmap of error report status
        /// </summary>
        public static Bitmap Error
        {
            get { return Resources.Error; }
        }

        /// <summary>
        /// Gets an bitmap of warning report status
        /// </summary>
        public static Bitmap Warning
        {
            get { return Resources.Warning; }
        }

        public static string SubscriptionFolderName
        {
            get
            {
                return
               Resources.SubscriptionFolderName;
            }
        }

        public static string EMCInstallationDateRegKey => Resources.EMCInstallationDateRegKey;

    }

    public partial class SelectName : Form
    {
        public SelectName(IValidator<string> validator)
            : this()
        {
            // The null check runs after this(); setting _Validated to true is what switches on the
            // check in the text box's Validating handler.
            if (validator == null)
                throw new ArgumentNullException("validator");

            this._Validator = validator;
            this._Validated = true;
        }



        private System.ComponentModel.IContainer components = null;
        private TextBox tbItem;
        private Button btnOk;
        private Button btnCancel;
        private Label label1;
        private ErrorProvider tbSaveProvider;
        /// <summary>
        /// Set on the first click or focus entry into the text box, so the prompt text is cleared
        /// once and later typing is kept.
        /// </summary>
        private bool touched = false;
        /// <summary>
        /// Stays false unless a validator is supplied; when true, a failed check sets an error on
        /// the box and cancels Validating, which blocks OK, while Cancel skips validation because
        /// CausesValidation is false.
        /// </summary>
        private bool _Validated = false;

        private IValidator<string> _Validator = null;



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // components owns the ErrorProvider created with it, so disposing the container
                // also disposes that provider.
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tbItem = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbSaveProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tbSaveProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // tbReportSaveAs
            // 
            this.tbItem.ForeColor = System.Drawing.SystemColors.GrayText;
            this.tbItem.Location = new System.Drawing.Point(11, 25);
            this.tbItem.Name = "tbReportSaveAs";
            this.tbItem.Size = new System.Drawing.Size(301, 20);
            this.tbItem.TabIndex = 0;
            this.tbItem.Text = "Specify the name, please!";
            this.tbItem.MouseClick += new MouseEventHandler((sender, e) =>
            {
                if (!touched)
                {
                    touched = true;
                    ClearItemName();
                }
            });

            this.tbItem.Enter += new EventHandler((sender, e) =>
            {
                if (!touched)
                {
                    touched = true;
                    ClearItemName();
                }
            });

            this.tbItem.Validating += new System.ComponentModel.CancelEventHandler((sender, e) =>
            {
                if (_Validated)
                {
                    string message;
                    bool valid = this._Validator.Validate(this.ItemName, out message);

                    if (!valid)
                    {
                        this.tbSaveProvider.SetError(this.tbItem, message);
                        e.Cancel = true;
                    }
                }
            });


            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(156, 49);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(237, 49);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Report as";
            // 
            // tbSaveProvider
            // 
            this.tbSaveProvider.BlinkRate = 1000;
            this.tbSaveProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
            this.tbSaveProvider.ContainerControl = this;
            // 
            // dlg_SaveReportAs
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(336, 76);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.tbItem);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlg_SaveReportAs";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report Save As";
            ((System.ComponentModel.ISupportInitialize)(this.tbSaveProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }




        /// <summary>
        /// Gets the report file name
        /// </summary>
        public string ItemName
        {
            // Returns the raw text: if the box was never clicked or entered, this is still the
            // prompt set in InitializeComponent, and the validator receives that text.
            get { return tbItem.Text; }
        }

        private void ClearItemName()
        {
            // The colour also changes from GrayText to WindowText, so text the user types no
            // longer looks like the prompt.
            this.tbItem.Text = string.Empty;
            tbItem.ForeColor = SystemColors.WindowText;
        }
    }
}
