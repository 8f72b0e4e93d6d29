using System;
using System.Windows.Forms;

namespace CollectFilterLib
{
    /// <summary>
    /// Asks for the name of a log to add to the filter set: one of the logs offered
    /// (FormFilters.Available_Event_logs) or any name typed in. FormFilters checks the name.
    /// </summary>
    public class FormFiltersAddLog : Form
    {
        private Label labelLog;
        private ComboBox comboBoxLog;
        private Button buttonOk;
        private Button buttonCancel;

        public FormFiltersAddLog()
        {
            InitializeComponent();
            if (FormFilters.Available_Event_logs == null)
                FormFilters.Fill_AV_EL();
            foreach (string log in FormFilters.Available_Event_logs)
                if (log.Trim().Length > 0)
                    comboBoxLog.Items.Add(log.Trim());
        }

        /// <summary>The name as typed or picked.</summary>
        public string GetLogName()
        {
            return comboBoxLog.Text;
        }

        private void InitializeComponent()
        {
            this.labelLog = new Label();
            this.comboBoxLog = new ComboBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            this.labelLog.AutoSize = true;
            this.labelLog.Location = new System.Drawing.Point(12, 15);
            this.labelLog.Text = "Log";
            this.comboBoxLog.Location = new System.Drawing.Point(70, 12);
            this.comboBoxLog.Size = new System.Drawing.Size(200, 21);
            this.comboBoxLog.TabIndex = 0;
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(114, 44);
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(195, 44);
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(284, 79);
            this.Controls.AddRange(new Control[] { this.labelLog, this.comboBoxLog, this.buttonOk, this.buttonCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add log";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
