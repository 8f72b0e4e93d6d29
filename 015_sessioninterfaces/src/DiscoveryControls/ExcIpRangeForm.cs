using System.Collections.Generic;
using System.Windows.Forms;
using sessioninterfaces.ComputerCollectionTypes;

namespace sessioninterfaces.DiscoveryControls
{
    /// <summary>
    /// Edits the address ranges excluded from a scanned range.
    /// </summary>
    public class ExcIpRangeForm : Form
    {
        private readonly List<IPRange> ranges;
        private readonly ListBox lbRanges = new ListBox();
        private readonly IPAddressControl ipStart = new IPAddressControl();
        private readonly IPAddressControl ipEnd = new IPAddressControl();
        private readonly Button btnAdd = new Button();
        private readonly Button btnRemove = new Button();
        private readonly Button btnOk = new Button();
        private readonly Button btnCancel = new Button();

        public ExcIpRangeForm(List<IPRange> ipRanges)
        {
            ranges = new List<IPRange>(ipRanges);
            Text = "Exclude IP Ranges";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(360, 250);
            ipStart.SetBounds(8, 8, 126, 20);
            Label through = new Label { Text = "through", AutoSize = true };
            through.Location = new System.Drawing.Point(138, 11);
            ipEnd.SetBounds(188, 8, 126, 20);
            ipStart.BorderStyle = ipEnd.BorderStyle = BorderStyle.Fixed3D;
            ipStart.AutoHeight = ipEnd.AutoHeight = true;
            btnAdd.Text = "Add";
            btnAdd.SetBounds(277, 36, 75, 23);
            lbRanges.SetBounds(8, 36, 262, 174);
            btnRemove.Text = "Remove";
            btnRemove.SetBounds(277, 65, 75, 23);
            btnOk.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.SetBounds(196, 218, 75, 23);
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(277, 218, 75, 23);
            btnAdd.Click += delegate { AddRange(); };
            btnRemove.Click += delegate
            {
                if (lbRanges.SelectedIndex >= 0)
                {
                    ranges.RemoveAt(lbRanges.SelectedIndex);
                    lbRanges.Items.RemoveAt(lbRanges.SelectedIndex);
                }
            };
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { ipStart, through, ipEnd, btnAdd, lbRanges, btnRemove, btnOk, btnCancel });
            foreach (IPRange range in ranges)
                lbRanges.Items.Add(range.ToString());
        }

        /// <summary>
        /// The ranges as edited; the list given to the constructor is left unchanged.
        /// </summary>
        public List<IPRange> IPRanges
        {
            get { return ranges; }
        }

        private void AddRange()
        {
            IPRange range = new IPRange(ipStart.GetAddressBytes(), ipEnd.GetAddressBytes());
            string message;
            if (!new IPRangeSource(range, new List<IPRange>()).Validate(out message))
            {
                MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            ranges.Add(range);
            lbRanges.Items.Add(range.ToString());
        }
    }
}
