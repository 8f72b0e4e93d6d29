/*
 * Shows a step as a checkbox plus text whose first CountBoldChars characters appear in bold. Two
 * transparent labels overlap in one panel: statusText holds the bold prefix and statusCompleteText
 * holds the rest in a regular font. Setting Text or CountBoldChars re-splits the text.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PrivaLio.EndConfigurationHelpInfo.Forms.Controls.HelpControls
{
    public class EndConfigurationStep : UserControl
    {
        int countBoldChars;
        private IContainer components;
        private CheckBox stepCheckBox;
        private Label statusText;
        private Label statusCompleteText;
        private Panel textPanel;

        string _text = string.Empty;
        public EndConfigurationStep()
        {
            InitializeComponent();
            // Making it a child of statusText draws it over the bold label, and both show because
            // their backgrounds are transparent.
            statusCompleteText.Parent = statusText;
            // Without this it would take the bold font of its new parent.
            statusCompleteText.Font = new Font(statusCompleteText.Font, FontStyle.Regular);
        }

        public override string Text
        {
            get
            {
                return _text;
            }
            set
            {
                this._text = value;
                Change_StepTextView();
            }
        }

        public int CountBoldChars
        {
            get
            {
                return countBoldChars;
            }
            set
            {
                this.countBoldChars = value;
                Change_StepTextView();
            }
        }
        private void Change_StepTextView()
        {
            // The text must be longer than the count; otherwise the whole text is regular and
            // nothing is bold. Setting Text to null makes Length throw.
            if (CountBoldChars > 0 && Text.Length > CountBoldChars)
            {
                // Leading spaces push the remainder past the bold prefix in the overlay. For
                // example, Text "Step1 do it" with a count of 5 gives bold "Step1" and regular
                // text of 11 spaces followed by " do it".
                ChangeView(Text.Substring(0, CountBoldChars), new string(' ', CountBoldChars * 2 + 1) + Text.Substring(CountBoldChars));
                return;
            }
            ChangeView(string.Empty, Text);
        }

        private void ChangeView(string bold, string dark)
        {
            statusText.Text = bold;
            statusCompleteText.Text = dark;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.stepCheckBox = new CheckBox();
            this.statusText = new Label();
            this.statusCompleteText = new Label();
            this.textPanel = new Panel();
            this.textPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // stepCheckBox
            // 
            this.stepCheckBox.AutoSize = true;
            this.stepCheckBox.Location = new Point(0, 0);
            this.stepCheckBox.Name = ResourceLookup.GetResourceString(631226925);
            this.stepCheckBox.Size = new Size(15, 14);
            this.stepCheckBox.TabIndex = 1;
            this.stepCheckBox.UseVisualStyleBackColor = true;
            // 
            // statusText
            // 
            this.statusText.BackColor = Color.Transparent;
            this.statusText.Dock = DockStyle.Fill;
            this.statusText.Font = new Font(ResourceLookup.GetResourceString(631239789), 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.statusText.Location = new Point(0, 0);
            this.statusText.Name = ResourceLookup.GetResourceString(631226942);
            this.statusText.Size = new Size(508, 52);
            this.statusText.TabIndex = 20;
            // 
            // statusCompleteText
            // 
            this.statusCompleteText.BackColor = Color.Transparent;
            this.statusCompleteText.Dock = DockStyle.Fill;
            this.statusCompleteText.Location = new Point(0, 0);
            this.statusCompleteText.Name = ResourceLookup.GetResourceString(631227342);
            this.statusCompleteText.Size = new Size(508, 52);
            this.statusCompleteText.TabIndex = 30;
            // 
            // textPanel
            // 
            this.textPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textPanel.BackColor = SystemColors.Control;
            this.textPanel.Controls.Add(this.statusCompleteText);
            this.textPanel.Controls.Add(this.statusText);
            this.textPanel.Location = new Point(14, 0);
            this.textPanel.Name = ResourceLookup.GetResourceString(631227353);
            this.textPanel.Size = new Size(508, 52);
            this.textPanel.TabIndex = 31;
            // 
            // EndConfigurationStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.textPanel);
            this.Controls.Add(this.stepCheckBox);
            this.Name = ResourceLookup.GetResourceString(631227369);
            this.Size = new Size(522, 52);
            this.textPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
