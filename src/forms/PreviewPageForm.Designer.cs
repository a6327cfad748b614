namespace DORDANOR.forms
{
  partial class PreviewPageForm
  {
    private System.ComponentModel.IContainer components = null;

    public AxSHDocVw.AxWebBrowser web;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviewPageForm));
      this.web = new AxSHDocVw.AxWebBrowser();
      ((System.ComponentModel.ISupportInitialize)(this.web)).BeginInit();
      this.SuspendLayout();
      // 
      // web
      // 
      this.web.AccessibleDescription = null;
      this.web.AccessibleName = null;
      resources.ApplyResources(this.web, "web");
      this.web.Font = null;
      this.web.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("web.OcxState")));
      // 
      // PreviewPageForm
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      resources.ApplyResources(this, "$this");
      this.BackgroundImage = null;
      this.Controls.Add(this.web);
      this.Font = null;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
      this.Icon = null;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "PreviewPageForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.PreviewPageForm_Load);
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PreviewPageForm_FormClosed);
      ((System.ComponentModel.ISupportInitialize)(this.web)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
