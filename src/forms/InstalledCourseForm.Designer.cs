namespace DORDANOR.forms
{
    partial class InstalledCourseForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstalledCourseForm));
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.panel = new System.Windows.Forms.Panel();
            this.bOpen = new System.Windows.Forms.Button();
            this.bNew = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.courses = new System.Windows.Forms.CheckedListBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // bOK
            // 
            this.bOK.AccessibleDescription = null;
            this.bOK.AccessibleName = null;
            resources.ApplyResources(this.bOK, "bOK");
            this.bOK.BackgroundImage = null;
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Font = null;
            this.bOK.Name = "bOK";
            this.toolTip1.SetToolTip(this.bOK, resources.GetString("bOK.ToolTip"));
            this.bOK.UseVisualStyleBackColor = true;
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
            this.toolTip1.SetToolTip(this.bCancel, resources.GetString("bCancel.ToolTip"));
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // panel
            // 
            this.panel.AccessibleDescription = null;
            this.panel.AccessibleName = null;
            resources.ApplyResources(this.panel, "panel");
            this.panel.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.panel.BackgroundImage = null;
            this.panel.Controls.Add(this.bOpen);
            this.panel.Controls.Add(this.bNew);
            this.panel.Controls.Add(this.label2);
            this.panel.Controls.Add(this.courses);
            this.panel.Controls.Add(this.bOK);
            this.panel.Controls.Add(this.bCancel);
            this.panel.Font = null;
            this.panel.Name = "panel";
            this.toolTip1.SetToolTip(this.panel, resources.GetString("panel.ToolTip"));
            // 
            // bOpen
            // 
            this.bOpen.AccessibleDescription = null;
            this.bOpen.AccessibleName = null;
            resources.ApplyResources(this.bOpen, "bOpen");
            this.bOpen.BackColor = System.Drawing.Color.Transparent;
            this.bOpen.BackgroundImage = null;
            this.bOpen.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.bOpen.FlatAppearance.BorderSize = 0;
            this.bOpen.Font = null;
            this.bOpen.Image = DORDANOR.Properties.Resources.folder_horizontal_open;
            this.bOpen.Name = "bOpen";
            this.toolTip1.SetToolTip(this.bOpen, resources.GetString("bOpen.ToolTip"));
            this.bOpen.UseVisualStyleBackColor = false;
            // 
            // bNew
            // 
            this.bNew.AccessibleDescription = null;
            this.bNew.AccessibleName = null;
            resources.ApplyResources(this.bNew, "bNew");
            this.bNew.BackColor = System.Drawing.Color.Transparent;
            this.bNew.BackgroundImage = null;
            this.bNew.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.bNew.FlatAppearance.BorderSize = 0;
            this.bNew.Font = null;
            this.bNew.Image = DORDANOR.Properties.Resources.paint_brush;
            this.bNew.Name = "bNew";
            this.toolTip1.SetToolTip(this.bNew, resources.GetString("bNew.ToolTip"));
            this.bNew.UseVisualStyleBackColor = false;
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = null;
            this.label2.Name = "label2";
            this.toolTip1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
            // 
            // courses
            // 
            this.courses.AccessibleDescription = null;
            this.courses.AccessibleName = null;
            resources.ApplyResources(this.courses, "courses");
            this.courses.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.courses.BackgroundImage = null;
            this.courses.Font = null;
            this.courses.FormattingEnabled = true;
            this.courses.Name = "courses";
            this.courses.Sorted = true;
            this.toolTip1.SetToolTip(this.courses, resources.GetString("courses.ToolTip"));
            this.courses.MouseClick += new System.Windows.Forms.MouseEventHandler(this.courses_MouseClick);
            this.courses.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.courses_ItemCheck);
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            // 
            // InstalledCourseForm
            // 
            this.AcceptButton = this.bOK;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.bCancel;
            this.Controls.Add(this.panel);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = null;
            this.Name = "InstalledCourseForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.CheckedListBox courses;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button bOpen;
        private System.Windows.Forms.Button bNew;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
