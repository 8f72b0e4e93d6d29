/*
 * User control for SMTP options: login and password, whether to authenticate, and STARTTLS or
 * implicit TLS. The SmtpSettings getter builds a new object from the controls each time, and the
 * setter loads values into them. Checkbox handlers enable the credentials panel and the
 * implicit-TLS box only while their parent option is checked.
 */
using System;
using System.Windows.Forms;
using PrivaLio;

namespace sessioninterfaces.Controls {
  public class AdvancedSmtpSettings : UserControl {
    private System.ComponentModel.IContainer components;
    private PrivaLio.Controls.HelpIcon helpIcon1;
    private CheckBox cbTLSImplicit;
    private CheckBox cbUseSSL;
    private Panel panel1;
    private MaskedTextBox tbLoginB;
    private MaskedTextBox tbPasswordB;
    private Label lbLanguageB;
    private Label lbLBNameB;
    private CheckBox cbUseAuthentication;
    private Label label7;
    private HLine hLine2;

    public AdvancedSmtpSettings() {
      InitializeComponent();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedSmtpSettings));
      this.cbTLSImplicit = new System.Windows.Forms.CheckBox();
      this.cbUseSSL = new System.Windows.Forms.CheckBox();
      this.panel1 = new System.Windows.Forms.Panel();
      this.tbLoginB = new System.Windows.Forms.MaskedTextBox();
      this.tbPasswordB = new System.Windows.Forms.MaskedTextBox();
      this.lbLanguageB = new System.Windows.Forms.Label();
      this.lbLBNameB = new System.Windows.Forms.Label();
      this.cbUseAuthentication = new System.Windows.Forms.CheckBox();
      this.label7 = new System.Windows.Forms.Label();
      this.helpIcon1 = new PrivaLio.Controls.HelpIcon();
      this.hLine2 = new PrivaLio.HLine();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // cbTLSImplicit
      // 
      this.cbTLSImplicit.AutoSize = true;
      this.cbTLSImplicit.Location = new System.Drawing.Point(30, 128);
      this.cbTLSImplicit.Name = "cbTLSImplicit";
      this.cbTLSImplicit.Size = new System.Drawing.Size(188, 17);
      this.cbTLSImplicit.TabIndex = 16;
      this.cbTLSImplicit.Text = "Use implicit TLS (enables SSL = on)";
      this.cbTLSImplicit.UseVisualStyleBackColor = true;
      // 
      // cbUseSSL
      // 
      this.cbUseSSL.AutoSize = true;
      this.cbUseSSL.Location = new System.Drawing.Point(5, 105);
      this.cbUseSSL.Name = "cbUseSSL";
      this.cbUseSSL.Size = new System.Drawing.Size(288, 17);
      this.cbUseSSL.TabIndex = 15;
      this.cbUseSSL.Text = "Use TLS encryption (use with port 587, STARTTLS command will be sent)";
      this.cbUseSSL.UseVisualStyleBackColor = true;
      this.cbUseSSL.CheckedChanged += new System.EventHandler(this.cbUseSSL_CheckedChanged);
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.tbLoginB);
      this.panel1.Controls.Add(this.tbPasswordB);
      this.panel1.Controls.Add(this.lbLanguageB);
      this.panel1.Controls.Add(this.lbLBNameB);
      this.panel1.Location = new System.Drawing.Point(21, 45);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(290, 54);
      this.panel1.TabIndex = 14;
      // 
      // tbLoginB
      // 
      this.tbLoginB.Location = new System.Drawing.Point(68, 4);
      this.tbLoginB.Name = "tbLoginB";
      this.tbLoginB.Size = new System.Drawing.Size(220, 20);
      this.tbLoginB.TabIndex = 1;
      // 
      // tbPasswordB
      // 
      this.tbPasswordB.Location = new System.Drawing.Point(68, 30);
      this.tbPasswordB.Name = "tbPasswordB";
      this.tbPasswordB.Size = new System.Drawing.Size(220, 20);
      this.tbPasswordB.TabIndex = 3;
      this.tbPasswordB.UseSystemPasswordChar = true;
      // 
      // lbLanguageB
      // 
      this.lbLanguageB.AutoSize = true;
      this.lbLanguageB.Location = new System.Drawing.Point(6, 7);
      this.lbLanguageB.Name = "lbLanguageB";
      this.lbLanguageB.Size = new System.Drawing.Size(61, 13);
      this.lbLanguageB.TabIndex = 0;
      this.lbLanguageB.Text = "User Name";
      // 
      // lbLBNameB
      // 
      this.lbLBNameB.AutoSize = true;
      this.lbLBNameB.Location = new System.Drawing.Point(6, 33);
      this.lbLBNameB.Name = "lbLBNameB";
      this.lbLBNameB.Size = new System.Drawing.Size(56, 13);
      this.lbLBNameB.TabIndex = 2;
      this.lbLBNameB.Text = "Password";
      // 
      // cbUseAuthentication
      // 
      this.cbUseAuthentication.AutoSize = true;
      this.cbUseAuthentication.Location = new System.Drawing.Point(8, 22);
      this.cbUseAuthentication.Name = "cbUseAuthentication";
      this.cbUseAuthentication.Size = new System.Drawing.Size(148, 17);
      this.cbUseAuthentication.TabIndex = 13;
      this.cbUseAuthentication.Text = "Use SMTP authentication";
      this.cbUseAuthentication.UseVisualStyleBackColor = true;
      this.cbUseAuthentication.CheckedChanged += new System.EventHandler(this.cbUseAuthentication_CheckedChanged);
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(-3, 0);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(78, 13);
      this.label7.TabIndex = 11;
      this.label7.Text = "SMTP Settings";
      // 
      // helpIcon1
      // 
      this.helpIcon1.Image = ((System.Drawing.Image)(resources.GetObject("helpIcon1.Image")));
      this.helpIcon1.Location = new System.Drawing.Point(224, 128);
      this.helpIcon1.Name = "helpIcon1";
      this.helpIcon1.Size = new System.Drawing.Size(16, 16);
      this.helpIcon1.TabIndex = 17;
      this.helpIcon1.ToolTipText = resources.GetString("helpIcon1.ToolTipText");
      // 
      // hLine2
      // 
      this.hLine2.Location = new System.Drawing.Point(78, 7);
      this.hLine2.Name = "hLine2";
      this.hLine2.Size = new System.Drawing.Size(233, 2);
      this.hLine2.TabIndex = 12;
      this.hLine2.TabStop = false;
      // 
      // AdvancedSmtpSettings
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.helpIcon1);
      this.Controls.Add(this.cbTLSImplicit);
      this.Controls.Add(this.cbUseSSL);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.cbUseAuthentication);
      this.Controls.Add(this.label7);
      this.Controls.Add(this.hLine2);
      this.Name = "AdvancedSmtpSettings";
      this.Size = new System.Drawing.Size(311, 149);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    public SmtpSettings SmtpSettings {
      get {
        // A new object on every read, so changing it has no effect on the controls.
        return new SmtpSettings {
          Login = tbLoginB.Text,
          Password = tbPasswordB.Text,
          UseAuthentication = cbUseAuthentication.Checked,
          UseSSL = cbUseSSL.Checked,
          UseSSLImplicit = cbTLSImplicit.Checked
        };
      }
      set {
        tbLoginB.Text = value.Login;
        tbPasswordB.Text = value.Password;
        cbUseAuthentication.Checked = value.UseAuthentication;
        cbUseSSL.Checked = value.UseSSL;
        cbTLSImplicit.Checked = value.UseSSLImplicit;

        // Enabled states are set directly because CheckedChanged fires only when the value
        // actually changes, so the handlers would not run if a box already held the incoming
        // value.
        cbTLSImplicit.Enabled = value.UseSSL;
        panel1.Enabled = cbUseAuthentication.Checked;
      }
    }

    private void cbUseAuthentication_CheckedChanged(object sender, EventArgs e) {
      // Disabling the panel keeps the text, and the getter still returns the login and password.
      panel1.Enabled = cbUseAuthentication.Checked;
    }

    private void cbUseSSL_CheckedChanged(object sender, EventArgs e) {
      // Disabling the box leaves its Checked value as it is, so the getter can report
      // UseSSLImplicit true while UseSSL is false.
      cbTLSImplicit.Enabled = cbUseSSL.Checked;
    }
  }
}
