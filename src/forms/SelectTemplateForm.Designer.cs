namespace DORDANOR.forms
{
    partial class SelectTemplateForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectTemplateForm));
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tmplBox = new System.Windows.Forms.PictureBox();
            this.tmplList = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.typePresentation = new System.Windows.Forms.RadioButton();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.typeExerciseOnce = new System.Windows.Forms.RadioButton();
            this.typeExerciseRepeatible = new System.Windows.Forms.RadioButton();
            this.typeChapter = new System.Windows.Forms.RadioButton();
            this.sItemTypeExerciseRepeatible = new System.Windows.Forms.ToolStripMenuItem();
            this.sItemTypeExerciseOnce = new System.Windows.Forms.ToolStripMenuItem();
            this.sItemTypePresentation = new System.Windows.Forms.ToolStripMenuItem();
            this.sItemTypeChapter = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tmplBox)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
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
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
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
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = null;
            this.groupBox2.AccessibleName = null;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.BackgroundImage = null;
            this.groupBox2.Controls.Add(this.tmplBox);
            this.groupBox2.Controls.Add(this.tmplList);
            this.groupBox2.Font = null;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // tmplBox
            // 
            this.tmplBox.AccessibleDescription = null;
            this.tmplBox.AccessibleName = null;
            resources.ApplyResources(this.tmplBox, "tmplBox");
            this.tmplBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.tmplBox.BackgroundImage = null;
            this.tmplBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tmplBox.Font = null;
            this.tmplBox.ImageLocation = null;
            this.tmplBox.Name = "tmplBox";
            this.tmplBox.TabStop = false;
            // 
            // tmplList
            // 
            this.tmplList.AccessibleDescription = null;
            this.tmplList.AccessibleName = null;
            resources.ApplyResources(this.tmplList, "tmplList");
            this.tmplList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.tmplList.BackgroundImage = null;
            this.tmplList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.tmplList.Font = null;
            this.tmplList.FullRowSelect = true;
            this.tmplList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.tmplList.HideSelection = false;
            this.tmplList.MultiSelect = false;
            this.tmplList.Name = "tmplList";
            this.tmplList.TileSize = new System.Drawing.Size(100, 80);
            this.tmplList.UseCompatibleStateImageBehavior = false;
            this.tmplList.View = System.Windows.Forms.View.Details;
            this.tmplList.SelectedIndexChanged += new System.EventHandler(this.tmplList_SelectedIndexChanged);
            this.tmplList.DoubleClick += new System.EventHandler(this.tmplList_DoubleClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.typePresentation);
            this.groupBox1.Controls.Add(this.typeExerciseOnce);
            this.groupBox1.Controls.Add(this.typeExerciseRepeatible);
            this.groupBox1.Controls.Add(this.typeChapter);
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // typePresentation
            // 
            this.typePresentation.AccessibleDescription = null;
            this.typePresentation.AccessibleName = null;
            resources.ApplyResources(this.typePresentation, "typePresentation");
            this.typePresentation.BackgroundImage = null;
            this.typePresentation.Font = null;
            this.typePresentation.ImageList = this.imageList2;
            this.typePresentation.Name = "typePresentation";
            this.typePresentation.TabStop = true;
            this.typePresentation.UseVisualStyleBackColor = true;
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Fuchsia;
            this.imageList2.Images.SetKeyName(0, "ItemExRep.bmp");
            this.imageList2.Images.SetKeyName(1, "ItemExOnce.bmp");
            this.imageList2.Images.SetKeyName(2, "ItemPres.bmp");
            this.imageList2.Images.SetKeyName(3, "ItemChapter.bmp");
            // 
            // typeExerciseOnce
            // 
            this.typeExerciseOnce.AccessibleDescription = null;
            this.typeExerciseOnce.AccessibleName = null;
            resources.ApplyResources(this.typeExerciseOnce, "typeExerciseOnce");
            this.typeExerciseOnce.BackgroundImage = null;
            this.typeExerciseOnce.Font = null;
            this.typeExerciseOnce.ImageList = this.imageList2;
            this.typeExerciseOnce.Name = "typeExerciseOnce";
            this.typeExerciseOnce.TabStop = true;
            this.typeExerciseOnce.UseVisualStyleBackColor = true;
            // 
            // typeExerciseRepeatible
            // 
            this.typeExerciseRepeatible.AccessibleDescription = null;
            this.typeExerciseRepeatible.AccessibleName = null;
            resources.ApplyResources(this.typeExerciseRepeatible, "typeExerciseRepeatible");
            this.typeExerciseRepeatible.BackgroundImage = null;
            this.typeExerciseRepeatible.Font = null;
            this.typeExerciseRepeatible.ImageList = this.imageList2;
            this.typeExerciseRepeatible.Name = "typeExerciseRepeatible";
            this.typeExerciseRepeatible.TabStop = true;
            this.typeExerciseRepeatible.UseVisualStyleBackColor = true;
            // 
            // typeChapter
            // 
            this.typeChapter.AccessibleDescription = null;
            this.typeChapter.AccessibleName = null;
            resources.ApplyResources(this.typeChapter, "typeChapter");
            this.typeChapter.BackgroundImage = null;
            this.typeChapter.Font = null;
            this.typeChapter.ImageList = this.imageList2;
            this.typeChapter.Name = "typeChapter";
            this.typeChapter.TabStop = true;
            this.typeChapter.UseVisualStyleBackColor = true;
            // 
            // sItemTypeExerciseRepeatible
            // 
            this.sItemTypeExerciseRepeatible.AccessibleDescription = null;
            this.sItemTypeExerciseRepeatible.AccessibleName = null;
            resources.ApplyResources(this.sItemTypeExerciseRepeatible, "sItemTypeExerciseRepeatible");
            this.sItemTypeExerciseRepeatible.BackgroundImage = null;
            this.sItemTypeExerciseRepeatible.Image = global::DORDANOR.Properties.Resources.ItemExRep;
            this.sItemTypeExerciseRepeatible.Name = "sItemTypeExerciseRepeatible";
            this.sItemTypeExerciseRepeatible.ShortcutKeyDisplayString = null;
            this.sItemTypeExerciseRepeatible.Tag = "";
            // 
            // sItemTypeExerciseOnce
            // 
            this.sItemTypeExerciseOnce.AccessibleDescription = null;
            this.sItemTypeExerciseOnce.AccessibleName = null;
            resources.ApplyResources(this.sItemTypeExerciseOnce, "sItemTypeExerciseOnce");
            this.sItemTypeExerciseOnce.BackgroundImage = null;
            this.sItemTypeExerciseOnce.Image = global::DORDANOR.Properties.Resources.ItemExOnce;
            this.sItemTypeExerciseOnce.Name = "sItemTypeExerciseOnce";
            this.sItemTypeExerciseOnce.ShortcutKeyDisplayString = null;
            // 
            // sItemTypePresentation
            // 
            this.sItemTypePresentation.AccessibleDescription = null;
            this.sItemTypePresentation.AccessibleName = null;
            resources.ApplyResources(this.sItemTypePresentation, "sItemTypePresentation");
            this.sItemTypePresentation.BackgroundImage = null;
            this.sItemTypePresentation.Image = global::DORDANOR.Properties.Resources.ItemPres;
            this.sItemTypePresentation.Name = "sItemTypePresentation";
            this.sItemTypePresentation.ShortcutKeyDisplayString = null;
            this.sItemTypePresentation.Tag = "";
            // 
            // sItemTypeChapter
            // 
            this.sItemTypeChapter.AccessibleDescription = null;
            this.sItemTypeChapter.AccessibleName = null;
            resources.ApplyResources(this.sItemTypeChapter, "sItemTypeChapter");
            this.sItemTypeChapter.BackgroundImage = null;
            this.sItemTypeChapter.Image = global::DORDANOR.Properties.Resources.ItemChapter;
            this.sItemTypeChapter.Name = "sItemTypeChapter";
            this.sItemTypeChapter.ShortcutKeyDisplayString = null;
            this.sItemTypeChapter.Tag = "";
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panel1.BackgroundImage = null;
            this.panel1.Controls.Add(this.bCancel);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.bOK);
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            // 
            // SelectTemplateForm
            // 
            this.AcceptButton = this.bOK;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.bCancel;
            this.Controls.Add(this.panel1);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectTemplateForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tmplBox)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView tmplList;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.ToolStripMenuItem sItemTypeExerciseRepeatible;
        private System.Windows.Forms.ToolStripMenuItem sItemTypeExerciseOnce;
        private System.Windows.Forms.ToolStripMenuItem sItemTypePresentation;
        private System.Windows.Forms.ToolStripMenuItem sItemTypeChapter;
        private System.Windows.Forms.RadioButton typeExerciseOnce;
        private System.Windows.Forms.RadioButton typePresentation;
        private System.Windows.Forms.RadioButton typeChapter;
        private System.Windows.Forms.RadioButton typeExerciseRepeatible;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.PictureBox tmplBox;
        private System.Windows.Forms.Panel panel1;

    }
}
