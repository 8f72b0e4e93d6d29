/*
 * Fixed-size modal wait window with no control box. It shows a description label above a marquee
 * progress bar, which animates without a set value, and a disabled Cancel button.
 */
using System.Windows.Forms;

namespace PrivaLio.BackgroundWork
{
  public class WaitProgressBarForm : Form
  {
    private System.ComponentModel.IContainer components;
    private Label lblDescription;
    private ProgressBar progressBar;
    private Button btnCancel;

    public WaitProgressBarForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should
    /// be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.lblDescription = new System.Windows.Forms.Label();
      this.progressBar = new System.Windows.Forms.ProgressBar();
      this.btnCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lblDescription
      // 
      this.lblDescription.AutoSize = true;
      this.lblDescription.Location = new System.Drawing.Point(12, 11);
      this.lblDescription.Name = "_lblDescription";
      this.lblDescription.Size = new System.Drawing.Size(70, 13);
      this.lblDescription.TabIndex = 0;
      this.lblDescription.Text = ". .   .";
      // 
      // progressBar
      // 
      this.progressBar.Location = new System.Drawing.Point(15, 30);
      this.progressBar.MarqueeAnimationSpeed = 20;
      this.progressBar.Name = "_progressBar";
      this.progressBar.Size = new System.Drawing.Size(351, 23);
      this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
      this.progressBar.TabIndex = 1;
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Enabled = false;
      this.btnCancel.Location = new System.Drawing.Point(291, 76);
      this.btnCancel.Name = "_btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 2;
      this.btnCancel.Text = "_Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // WaitForm
      // 
      this.AcceptButton = this.btnCancel;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(378, 111);
      this.ControlBox = false;
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.progressBar);
      this.Controls.Add(this.lblDescription);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "BackgroundWorkForm";
      this.ShowIcon = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "WaitModalForm";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Write-only; WaitProgressDialog sets it from its StatusText when it creates the form.
    /// </summary>
    public string DescriptionText
    {
      set
      {
        this.lblDescription.Text = value;
      }
    }
  }
}
