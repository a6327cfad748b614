namespace DORDANOR.forms.updating
{
    partial class UpdateDetailsForm
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateDetailsForm));
            this.NameLabel = new System.Windows.Forms.Label();
            this.DescriptionBox = new System.Windows.Forms.TextBox();
            this.PriceLabel = new System.Windows.Forms.Label();
            this.BuyLink = new System.Windows.Forms.LinkLabel();
            this.bOk = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // NameLabel
            // 
            resources.ApplyResources(this.NameLabel, "NameLabel");
            this.NameLabel.BackColor = System.Drawing.Color.Transparent;
            this.NameLabel.Name = "NameLabel";
            // 
            // DescriptionBox
            // 
            resources.ApplyResources(this.DescriptionBox, "DescriptionBox");
            this.DescriptionBox.Multiline = true;
            this.DescriptionBox.Name = "DescriptionBox";
            this.DescriptionBox.ReadOnly = true;
            this.DescriptionBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // PriceLabel
            // 
            resources.ApplyResources(this.PriceLabel, "PriceLabel");
            this.PriceLabel.BackColor = System.Drawing.Color.Transparent;
            this.PriceLabel.Name = "PriceLabel";
            // 
            // BuyLink
            // 
            resources.ApplyResources(this.BuyLink, "BuyLink");
            this.BuyLink.BackColor = System.Drawing.Color.Transparent;
            this.BuyLink.Name = "BuyLink";
            this.BuyLink.TabStop = true;
            this.BuyLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.BuyLink_LinkClicked);
            // 
            // bOk
            // 
            this.bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.bOk, "bOk");
            this.bOk.Name = "bOk";
            this.bOk.UseVisualStyleBackColor = true;
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.bCancel, "bCancel");
            this.bCancel.Name = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.NameLabel);
            this.panel1.Controls.Add(this.DescriptionBox);
            this.panel1.Controls.Add(this.PriceLabel);
            this.panel1.Controls.Add(this.BuyLink);
            this.panel1.Controls.Add(this.bOk);
            this.panel1.Controls.Add(this.bCancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // UpdateDetailsForm
            // 
            this.AcceptButton = this.bOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateDetailsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label NameLabel;
        private System.Windows.Forms.TextBox DescriptionBox;
        private System.Windows.Forms.Label PriceLabel;
        private System.Windows.Forms.LinkLabel BuyLink;
        private System.Windows.Forms.Button bOk;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Panel panel1;
    }
}
