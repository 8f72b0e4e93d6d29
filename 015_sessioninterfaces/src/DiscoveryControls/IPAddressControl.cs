using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace sessioninterfaces.DiscoveryControls
{
    /// <summary>
    /// Four number boxes for an IPv4 address. Text reads and writes "a.b.c.d"; an empty box is 0.
    /// </summary>
    public class IPAddressControl : UserControl
    {
        private readonly TextBox[] boxes = new TextBox[4];
        private readonly Label[] dots = new Label[3];
        private bool allowInternalTab;
        private bool autoHeight;

        public IPAddressControl()
        {
            BackColor = SystemColors.Window;
            for (int i = 0; i < 4; i++)
            {
                TextBox box = new TextBox();
                box.BorderStyle = BorderStyle.None;
                box.MaxLength = 3;
                box.TextAlign = HorizontalAlignment.Center;
                box.TabStop = i == 0;
                box.KeyPress += Box_KeyPress;
                box.KeyUp += delegate(object sender, KeyEventArgs e) { OnKeyUp(e); };
                boxes[i] = box;
                Controls.Add(box);
                if (i < 3)
                {
                    dots[i] = new Label { Text = ".", AutoSize = false, BackColor = SystemColors.Window };
                    Controls.Add(dots[i]);
                }
            }
            Size = new Size(4 * 28 + 3 * 6 + 4, 20);
        }

        [DefaultValue(false)]
        public bool AllowInternalTab
        {
            get { return allowInternalTab; }
            set
            {
                allowInternalTab = value;
                for (int i = 1; i < 4; i++)
                    boxes[i].TabStop = value;
            }
        }

        /// <summary>
        /// Keeps the control as high as one line of its font.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoHeight
        {
            get { return autoHeight; }
            set
            {
                autoHeight = value;
                if (autoHeight)
                    Height = boxes[0].PreferredHeight + (Height - ClientSize.Height) + 4;
            }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return boxes[0].ReadOnly; }
            set
            {
                foreach (TextBox box in boxes)
                    box.ReadOnly = value;
            }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return string.Join(".", Array.ConvertAll(boxes, b => b.Text)); }
            set
            {
                string[] parts = (value ?? string.Empty).Split('.');
                for (int i = 0; i < 4; i++)
                    boxes[i].Text = i < parts.Length ? parts[i].Trim() : string.Empty;
            }
        }

        /// <summary>
        /// The four boxes share the width left beside the three dots, left to right.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            int width = Math.Max(8, (ClientSize.Width - 3 * 6) / 4);
            int x = 0;
            for (int i = 0; i < 4 && boxes[3] != null; i++)
            {
                boxes[i].SetBounds(x, 1, width, ClientSize.Height - 1);
                x += width;
                if (i < 3)
                {
                    dots[i].SetBounds(x, 1, 6, ClientSize.Height - 1);
                    x += 6;
                }
            }
            base.OnLayout(e);
        }

        public byte[] GetAddressBytes()
        {
            byte[] bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                int value;
                int.TryParse(boxes[i].Text, out value);
                bytes[i] = (byte)Math.Min(value, 255);
            }
            return bytes;
        }

        public void SetAddressBytes(byte[] bytes)
        {
            for (int i = 0; i < 4; i++)
                boxes[i].Text = bytes[i].ToString();
        }

        /// <summary>
        /// Digits only; a dot moves on to the next box.
        /// </summary>
        private void Box_KeyPress(object sender, KeyPressEventArgs e)
        {
            int index = Array.IndexOf(boxes, sender);
            if (e.KeyChar == '.')
            {
                if (index < 3)
                    boxes[index + 1].Focus();
                e.Handled = true;
            }
            else if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }
    }
}
