/*
 * Lays out one feature group: an icon, a bold name with a divider line, a description, and a
 * two-column table to which callers add feature and description controls in pairs. Image,
 * FeatureName and FeatureDescription pass straight through to the picture box and labels, and
 * Features exposes the table's own control collection.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace sessioninterfaces.Controls
{
    // ReSharper disable once UnusedMember.Global
    public class FeatureSet : UserControl
    {
        #region Variables

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private Label featureNameLabel;
        private Label featureDescriptionLabel;
        private PictureBox featureImage;
        private Label featureRightDivider;
        private TableLayoutPanel featureContainer;

        public FeatureSet()
        {
            InitializeComponent();
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.featureNameLabel = new System.Windows.Forms.Label();
            this.featureDescriptionLabel = new System.Windows.Forms.Label();
            this.featureImage = new System.Windows.Forms.PictureBox();
            this.featureRightDivider = new System.Windows.Forms.Label();
            this.featureContainer = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.featureImage)).BeginInit();
            this.SuspendLayout();
            // 
            // featureNameLabel
            // 
            this.featureNameLabel.AutoSize = true;
            this.featureNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.featureNameLabel.Location = new System.Drawing.Point(39, 3);
            this.featureNameLabel.Name = "featureNameLabel";
            this.featureNameLabel.Size = new System.Drawing.Size(68, 15);
            this.featureNameLabel.TabIndex = 117;
            this.featureNameLabel.Text = "featureNameLabel";
            // 
            // featureDescriptionLabel
            // 
            this.featureDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.featureDescriptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.featureDescriptionLabel.Location = new System.Drawing.Point(54, 21);
            this.featureDescriptionLabel.Name = "featureDescriptionLabel";
            this.featureDescriptionLabel.Size = new System.Drawing.Size(644, 32);
            this.featureDescriptionLabel.TabIndex = 115;
            this.featureDescriptionLabel.Text = "Feature description.";
            // 
            // featureImage
            // 
            this.featureImage.Location = new System.Drawing.Point(0, 0);
            this.featureImage.Name = "featureImage";
            this.featureImage.Size = new System.Drawing.Size(32, 32);
            this.featureImage.TabIndex = 114;
            this.featureImage.TabStop = false;
            // 
            // featureRightDivider
            // 
            this.featureRightDivider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.featureRightDivider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.featureRightDivider.Location = new System.Drawing.Point(57, 11);
            this.featureRightDivider.Name = "featureRightDivider";
            this.featureRightDivider.Size = new System.Drawing.Size(641, 2);
            this.featureRightDivider.TabIndex = 116;
            this.featureRightDivider.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // featureContainer
            // 
            this.featureContainer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.featureContainer.AutoSize = true;
            this.featureContainer.BackColor = System.Drawing.Color.Transparent;
            this.featureContainer.ColumnCount = 2;
            this.featureContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.featureContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.featureContainer.Location = new System.Drawing.Point(3, 56);
            this.featureContainer.Name = "featureContainer";
            this.featureContainer.RowCount = 1;
            this.featureContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.featureContainer.Size = new System.Drawing.Size(698, 55);
            this.featureContainer.TabIndex = 118;
            // 
            // FeatureSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.featureContainer);
            this.Controls.Add(this.featureNameLabel);
            this.Controls.Add(this.featureDescriptionLabel);
            this.Controls.Add(this.featureImage);
            this.Controls.Add(this.featureRightDivider);
            this.Name = "FeatureSet";
            this.Size = new System.Drawing.Size(701, 114);
            ((System.ComponentModel.ISupportInitialize)(this.featureImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion

        /// <summary>
        /// The table has two columns sized 40% and 60%, so adding the feature first and its
        /// description second places them side by side in one row; suspending layout around both
        /// adds lays the table out once rather than after each control.
        /// </summary>
        public void AddFeature(FeatureUserControl feature, FeatureDescriptionUserControl description)
        {
            featureContainer.SuspendLayout();

            featureContainer.Controls.Add(feature);
            featureContainer.Controls.Add(description);

            featureContainer.ResumeLayout();
        }

        /// <summary>
        /// Returns the table's live collection, so callers that add or remove controls here change
        /// the panel directly.
        /// </summary>
        public Control.ControlCollection Features {
            get { return featureContainer.Controls; }
        }

        public Image Image
        {
            get { return featureImage.Image; }
            set { featureImage.Image = value; }
        }

        public string FeatureName
        {
            get { return featureNameLabel.Text; }
            set { featureNameLabel.Text = value; }
        }

        public string FeatureDescription
        {
            get { return featureDescriptionLabel.Text; }
            set { featureDescriptionLabel.Text = value; }
        }
    }
}
