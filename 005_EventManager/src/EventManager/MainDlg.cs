using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CollectFilterLib;
using ELMLib;
using PrivaLio;
using sessioninterfaces;
using sessioninterfaces.ComputerCollectionTypes;

namespace EventManager
{
    /// <summary>
    /// The settings window of a profile: the computers to collect from (AddComputerForm), the
    /// report recipients and mail server, the Advanced dialog (mail login, daily report time,
    /// agents) and the event-log filters its rules give the collector (002's FormFilters). OK saves
    /// the profile.
    /// </summary>
    public class MainDlg : Form
    {
        /// <summary>ID of the platform of computers whose event logs are collected.</summary>
        const int EventLogPlatformId = 4;

        readonly TaskInfo task;
        readonly ListBox computers = new ListBox();
        readonly TextBox emails = new TextBox();
        readonly TextBox from = new TextBox();
        readonly TextBox server = new TextBox();
        readonly NumericUpDown port = new NumericUpDown { Maximum = 65535 };

        public MainDlg(TaskInfo task)
        {
            this.task = task;
            Text = Messages.ProductCaption() + " - " + Shared_Methods.ConvertEncodedManObjNameToNormal(task.Profile);
            Icon = Messages.ApplicationIcon();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 330);

            AddLabel("Computers:", 12, 12);
            computers.SetBounds(12, 30, 300, 120);
            Controls.Add(computers);
            AddButton("Add...", 324, 30, AddComputer);
            AddButton("Remove", 324, 60, (s, e) => { if (computers.SelectedIndex >= 0) computers.Items.RemoveAt(computers.SelectedIndex); });
            AddButton("Filters...", 324, 90, EditFilters);

            AddLabel("Send reports to:", 12, 162);
            AddBox(emails, 120, 160, string.Join(";", task.SmtpSettings.Emails.ToArray()));
            AddLabel("From:", 12, 190);
            AddBox(from, 120, 188, task.SmtpSettings.From);
            AddLabel("SMTP server:", 12, 218);
            AddBox(server, 120, 216, task.SmtpServer);
            AddLabel("Port:", 12, 246);
            port.SetBounds(120, 244, 80, 20);
            port.Value = task.SmtpPort;
            Controls.Add(port);

            AddButton("Advanced...", 12, 290, EditAdvanced);
            Button ok = AddButton("OK", 233, 290, SaveAndClose);
            Button cancel = AddButton("Cancel", 324, 290, (s, e) => Close());
            AcceptButton = ok;
            CancelButton = cancel;

            foreach (DiscoverySharedObject sharedObject in task.SharedObjectList)
                computers.Items.Add(sharedObject.Source.ToString());
        }

        void AddLabel(string text, int x, int y)
        {
            Controls.Add(new Label { Text = text, Location = new Point(x, y + 3), AutoSize = true });
        }

        void AddBox(TextBox box, int x, int y, string text)
        {
            box.SetBounds(x, y, 280, 20);
            box.Text = text;
            Controls.Add(box);
        }

        Button AddButton(string text, int x, int y, EventHandler click)
        {
            Button button = new Button { Text = text, Location = new Point(x, y), Size = new Size(85, 23) };
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        void AddComputer(object sender, EventArgs e)
        {
            List<string> names = new List<string>();
            foreach (object name in computers.Items)
                names.Add(name.ToString());
            using (AddComputerForm form = new AddComputerForm(names))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                    computers.Items.Add(form.ComputerName);
            }
        }

        void EditAdvanced(object sender, EventArgs e)
        {
            using (Advanced form = new Advanced())
            {
                form.SmtpSettings = task.SmtpSettings;
                form.DailyReportTime = task.DailyReportTime;
                form.UseAgents = task.UseAgents;
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
                ELMLib.SmtpSettings settings = form.SmtpSettings;
                settings.Emails = task.SmtpSettings.Emails;
                settings.From = task.SmtpSettings.From;
                task.SmtpSettings = settings;
                task.DailyReportTime = form.DailyReportTime;
                task.UseAgents = form.UseAgents;
            }
        }

        /// <summary>
        /// Shows the native filter set the profile's rules give the collector, as ReportJob builds
        /// it for a computer.
        /// </summary>
        void EditFilters(object sender, EventArgs e)
        {
            string folder = elm_lib.GetPathToDataFolder(task.Profile);
            Directory.CreateDirectory(folder);
            string filtersFile = Path.Combine(folder, "Filters.xml");
            XmlUtility.WriteToFile(Messages.op(), filtersFile);
            EventCollectorLib.Filters filters = new EventCollectorLib.Filters();
            filters.Init(filtersFile);
            new FilterConverter(Program.IsFullVersion, new List<string> { Environment.MachineName }, task).Convert_RuleFilters_To_Native(task.RuleCollection, filters);
            using (FormFilters form = new FormFilters(filters))
                form.ShowDialog(this);
        }

        void SaveAndClose(object sender, EventArgs e)
        {
            List<DiscoverySharedObject> list = new List<DiscoverySharedObject>();
            foreach (object name in computers.Items)
            {
                DiscoverySharedObject known = task.SharedObjectList.Find(o => o.Source.ToString() == name.ToString());
                list.Add(known ?? new DiscoverySharedObject(new Platform("Computer", EventLogPlatformId, true, false), new ComputerNameSource(name.ToString())));
            }
            task.SharedObjectList = list;
            task.SmtpSettings.Emails = new List<string>(emails.Text.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries));
            task.SmtpSettings.From = from.Text.Trim();
            task.SmtpServer = server.Text.Trim();
            task.SmtpPort = (int)port.Value;
            task.Save();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
