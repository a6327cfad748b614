namespace DORDANOR.forms
{
    partial class MultiSelectCourseForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiSelectCourseForm));
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.panel = new System.Windows.Forms.Panel();
            this.courses = new System.Windows.Forms.ListView();
            this.name = new System.Windows.Forms.ColumnHeader();
            this.info = new System.Windows.Forms.ColumnHeader();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // bOK
            // 
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.bOK, "bOK");
            this.bOK.Name = "bOK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.bCancel, "bCancel");
            this.bCancel.Name = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // panel
            // 
            this.panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            resources.ApplyResources(this.panel, "panel");
            this.panel.Controls.Add(this.courses);
            this.panel.Controls.Add(this.bOK);
            this.panel.Controls.Add(this.bCancel);
            this.panel.Name = "panel";
            // 
            // courses
            // 
            this.courses.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.courses.CheckBoxes = true;
            this.courses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.name,
            this.info});
            this.courses.FullRowSelect = true;
            this.courses.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.courses.HideSelection = false;
            resources.ApplyResources(this.courses, "courses");
            this.courses.MultiSelect = false;
            this.courses.Name = "courses";
            this.courses.ShowGroups = false;
            this.courses.ShowItemToolTips = true;
            this.courses.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.courses.UseCompatibleStateImageBehavior = false;
            this.courses.View = System.Windows.Forms.View.Details;
            this.courses.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.courses_ItemChecked);
            this.courses.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.courses_ItemCheck);
            this.courses.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.courses_ItemSelectionChanged);
            // 
            // name
            // 
            resources.ApplyResources(this.name, "name");
            // 
            // info
            // 
            resources.ApplyResources(this.info, "info");
            // 
            // MultiSelectCourseForm
            // 
            this.AcceptButton = this.bOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MultiSelectCourseForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.MultiSelectCourseForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MultiSelectCourseForm_FormClosed);
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel;
        public System.Windows.Forms.ListView courses;
        private System.Windows.Forms.ColumnHeader name;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.ColumnHeader info;
    }
}
