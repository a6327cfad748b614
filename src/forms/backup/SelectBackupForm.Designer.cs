namespace DORDANOR.forms.backup {

  partial class SelectBackupForm {

    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectBackupForm));
      this.panel = new System.Windows.Forms.Panel();
      this.labelText = new System.Windows.Forms.Label();
      this.lbBackupList = new System.Windows.Forms.ListBox();
      this.bCancel = new System.Windows.Forms.Button();
      this.bRestore = new System.Windows.Forms.Button();
      this.panel.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel
      // 
      this.panel.AccessibleDescription = null;
      this.panel.AccessibleName = null;
      resources.ApplyResources(this.panel, "panel");
      this.panel.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
      this.panel.BackgroundImage = null;
      this.panel.Controls.Add(this.labelText);
      this.panel.Controls.Add(this.lbBackupList);
      this.panel.Controls.Add(this.bCancel);
      this.panel.Controls.Add(this.bRestore);
      this.panel.Font = null;
      this.panel.Name = "panel";
      // 
      // labelText
      // 
      this.labelText.AccessibleDescription = null;
      this.labelText.AccessibleName = null;
      resources.ApplyResources(this.labelText, "labelText");
      this.labelText.BackColor = System.Drawing.Color.Transparent;
      this.labelText.Font = null;
      this.labelText.Name = "labelText";
      // 
      // lbBackupList
      // 
      this.lbBackupList.AccessibleDescription = null;
      this.lbBackupList.AccessibleName = null;
      resources.ApplyResources(this.lbBackupList, "lbBackupList");
      this.lbBackupList.BackgroundImage = null;
      this.lbBackupList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.lbBackupList.Font = null;
      this.lbBackupList.FormattingEnabled = true;
      this.lbBackupList.Name = "lbBackupList";
      this.lbBackupList.DoubleClick += new System.EventHandler(this.lbBackupList_DoubleClick);
      this.lbBackupList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lbBackupList_KeyDown);
      // 
      // bCancel
      // 
      this.bCancel.AccessibleDescription = null;
      this.bCancel.AccessibleName = null;
      resources.ApplyResources(this.bCancel, "bCancel");
      this.bCancel.BackgroundImage = null;
      this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.bCancel.Font = null;
      this.bCancel.Name = "bCancel";
      this.bCancel.UseVisualStyleBackColor = true;
      // 
      // bRestore
      // 
      this.bRestore.AccessibleDescription = null;
      this.bRestore.AccessibleName = null;
      resources.ApplyResources(this.bRestore, "bRestore");
      this.bRestore.BackgroundImage = null;
      this.bRestore.Font = null;
      this.bRestore.Name = "bRestore";
      this.bRestore.UseVisualStyleBackColor = true;
      this.bRestore.Click += new System.EventHandler(this.bRestore_Click);
      // 
      // SelectBackupForm
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.CancelButton = this.bCancel;
      this.Controls.Add(this.panel);
      this.Font = null;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = null;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SelectBackupForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.SelectBackupForm_Load);
      this.panel.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Panel panel;
    private System.Windows.Forms.ListBox lbBackupList;
    private System.Windows.Forms.Button bCancel;
    private System.Windows.Forms.Button bRestore;
    private System.Windows.Forms.Label labelText;
  }
}
