namespace DORDANOR.forms {
    partial class PropertiesForm {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesForm));
            this.CourseTranslatorsLabel = new System.Windows.Forms.Label();
            this.panel = new System.Windows.Forms.Panel();
            this.patchBox = new System.Windows.Forms.GroupBox();
            this.patchVersion = new System.Windows.Forms.TextBox();
            this.patchVersionLabel = new System.Windows.Forms.Label();
            this.patchSizeLabel = new System.Windows.Forms.Label();
            this.patchSize = new System.Windows.Forms.TextBox();
            this.patchFiles = new System.Windows.Forms.TextBox();
            this.patchFilesLabel = new System.Windows.Forms.Label();
            this.bCancel = new System.Windows.Forms.Button();
            this.coverBox = new System.Windows.Forms.GroupBox();
            this.bCoursePathShow = new System.Windows.Forms.Button();
            this.CourseTranslators = new System.Windows.Forms.TextBox();
            this.pictureBtn = new System.Windows.Forms.Button();
            this.bBoxLinkShow = new System.Windows.Forms.Button();
            this.CoursePath = new System.Windows.Forms.TextBox();
            this.CoursePathLabel = new System.Windows.Forms.Label();
            this.CourseIcon = new System.Windows.Forms.PictureBox();
            this.BoxLink = new System.Windows.Forms.TextBox();
            this.BoxLinkLabel = new System.Windows.Forms.Label();
            this.CourseGuid = new System.Windows.Forms.TextBox();
            this.CourseGuidLabel = new System.Windows.Forms.Label();
            this.CourseCopyrightLabel = new System.Windows.Forms.Label();
            this.CourseCopyright = new System.Windows.Forms.TextBox();
            this.CoursePicture = new System.Windows.Forms.PictureBox();
            this.CourseCuthorsLabel = new System.Windows.Forms.Label();
            this.CourseAuthors = new System.Windows.Forms.TextBox();
            this.CourseDescription = new System.Windows.Forms.TextBox();
            this.CourseDescriptionLang = new System.Windows.Forms.ComboBox();
            this.CourseDescriptionLabel = new System.Windows.Forms.Label();
            this.CourseName = new System.Windows.Forms.TextBox();
            this.CourseNameLabel = new System.Windows.Forms.Label();
            this.bOK = new System.Windows.Forms.Button();
            this.dataFileBox = new System.Windows.Forms.GroupBox();
            this.version = new System.Windows.Forms.TextBox();
            this.versionLabel = new System.Windows.Forms.Label();
            this.overrides = new System.Windows.Forms.TextBox();
            this.overridesLabel = new System.Windows.Forms.Label();
            this.size = new System.Windows.Forms.TextBox();
            this.sizeLabel = new System.Windows.Forms.Label();
            this.files = new System.Windows.Forms.TextBox();
            this.filesLabel = new System.Windows.Forms.Label();
            this.statsBox = new System.Windows.Forms.GroupBox();
            this.modified = new System.Windows.Forms.TextBox();
            this.modifiedLabel = new System.Windows.Forms.Label();
            this.created = new System.Windows.Forms.TextBox();
            this.createdLabel = new System.Windows.Forms.Label();
            this.inactive = new System.Windows.Forms.TextBox();
            this.inactiveLabel = new System.Windows.Forms.Label();
            this.exercises = new System.Windows.Forms.TextBox();
            this.exercisesLabel = new System.Windows.Forms.Label();
            this.pages = new System.Windows.Forms.TextBox();
            this.pagesLabel = new System.Windows.Forms.Label();
            this.selectImageDialog = new System.Windows.Forms.OpenFileDialog();
            this.panel.SuspendLayout();
            this.patchBox.SuspendLayout();
            this.coverBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CourseIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CoursePicture)).BeginInit();
            this.dataFileBox.SuspendLayout();
            this.statsBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // CourseTranslatorsLabel
            // 
            resources.ApplyResources(this.CourseTranslatorsLabel, "CourseTranslatorsLabel");
            this.CourseTranslatorsLabel.Name = "CourseTranslatorsLabel";
            // 
            // panel
            // 
            this.panel.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Controls.Add(this.patchBox);
            this.panel.Controls.Add(this.bCancel);
            this.panel.Controls.Add(this.coverBox);
            this.panel.Controls.Add(this.bOK);
            this.panel.Controls.Add(this.dataFileBox);
            this.panel.Controls.Add(this.statsBox);
            this.panel.Name = "panel";
            // 
            // patchBox
            // 
            this.patchBox.BackColor = System.Drawing.Color.Transparent;
            this.patchBox.Controls.Add(this.patchVersion);
            this.patchBox.Controls.Add(this.patchVersionLabel);
            this.patchBox.Controls.Add(this.patchSizeLabel);
            this.patchBox.Controls.Add(this.patchSize);
            this.patchBox.Controls.Add(this.patchFiles);
            this.patchBox.Controls.Add(this.patchFilesLabel);
            resources.ApplyResources(this.patchBox, "patchBox");
            this.patchBox.Name = "patchBox";
            this.patchBox.TabStop = false;
            // 
            // patchVersion
            // 
            this.patchVersion.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.patchVersion, "patchVersion");
            this.patchVersion.Name = "patchVersion";
            this.patchVersion.ReadOnly = true;
            // 
            // patchVersionLabel
            // 
            resources.ApplyResources(this.patchVersionLabel, "patchVersionLabel");
            this.patchVersionLabel.Name = "patchVersionLabel";
            // 
            // patchSizeLabel
            // 
            resources.ApplyResources(this.patchSizeLabel, "patchSizeLabel");
            this.patchSizeLabel.Name = "patchSizeLabel";
            // 
            // patchSize
            // 
            this.patchSize.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.patchSize, "patchSize");
            this.patchSize.Name = "patchSize";
            this.patchSize.ReadOnly = true;
            // 
            // patchFiles
            // 
            this.patchFiles.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.patchFiles, "patchFiles");
            this.patchFiles.Name = "patchFiles";
            this.patchFiles.ReadOnly = true;
            // 
            // patchFilesLabel
            // 
            resources.ApplyResources(this.patchFilesLabel, "patchFilesLabel");
            this.patchFilesLabel.Name = "patchFilesLabel";
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.bCancel, "bCancel");
            this.bCancel.Name = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // coverBox
            // 
            this.coverBox.BackColor = System.Drawing.Color.Transparent;
            this.coverBox.Controls.Add(this.bCoursePathShow);
            this.coverBox.Controls.Add(this.CourseTranslatorsLabel);
            this.coverBox.Controls.Add(this.CourseTranslators);
            this.coverBox.Controls.Add(this.pictureBtn);
            this.coverBox.Controls.Add(this.bBoxLinkShow);
            this.coverBox.Controls.Add(this.CoursePath);
            this.coverBox.Controls.Add(this.CoursePathLabel);
            this.coverBox.Controls.Add(this.CourseIcon);
            this.coverBox.Controls.Add(this.BoxLink);
            this.coverBox.Controls.Add(this.BoxLinkLabel);
            this.coverBox.Controls.Add(this.CourseGuid);
            this.coverBox.Controls.Add(this.CourseGuidLabel);
            this.coverBox.Controls.Add(this.CourseCopyrightLabel);
            this.coverBox.Controls.Add(this.CourseCopyright);
            this.coverBox.Controls.Add(this.CoursePicture);
            this.coverBox.Controls.Add(this.CourseCuthorsLabel);
            this.coverBox.Controls.Add(this.CourseAuthors);
            this.coverBox.Controls.Add(this.CourseDescription);
            this.coverBox.Controls.Add(this.CourseDescriptionLang);
            this.coverBox.Controls.Add(this.CourseDescriptionLabel);
            this.coverBox.Controls.Add(this.CourseName);
            this.coverBox.Controls.Add(this.CourseNameLabel);
            resources.ApplyResources(this.coverBox, "coverBox");
            this.coverBox.Name = "coverBox";
            this.coverBox.TabStop = false;
            // 
            // bCoursePathShow
            // 
            this.bCoursePathShow.Image = global::DORDANOR.Properties.Resources.magnifier;
            resources.ApplyResources(this.bCoursePathShow, "bCoursePathShow");
            this.bCoursePathShow.Name = "bCoursePathShow";
            this.bCoursePathShow.UseVisualStyleBackColor = true;
            this.bCoursePathShow.Click += new System.EventHandler(this.bCoursePathShow_Click);
            // 
            // CourseTranslators
            // 
            this.CourseTranslators.AcceptsReturn = true;
            this.CourseTranslators.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.CourseTranslators, "CourseTranslators");
            this.CourseTranslators.Name = "CourseTranslators";
            // 
            // pictureBtn
            // 
            resources.ApplyResources(this.pictureBtn, "pictureBtn");
            this.pictureBtn.Name = "pictureBtn";
            this.pictureBtn.UseVisualStyleBackColor = true;
            this.pictureBtn.Click += new System.EventHandler(this.pictureBtn_Click);
            // 
            // bBoxLinkShow
            // 
            this.bBoxLinkShow.Image = global::DORDANOR.Properties.Resources.magnifier;
            resources.ApplyResources(this.bBoxLinkShow, "bBoxLinkShow");
            this.bBoxLinkShow.Name = "bBoxLinkShow";
            this.bBoxLinkShow.UseVisualStyleBackColor = true;
            this.bBoxLinkShow.Click += new System.EventHandler(this.bBoxLinkShow_Click);
            // 
            // CoursePath
            // 
            this.CoursePath.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.CoursePath, "CoursePath");
            this.CoursePath.Name = "CoursePath";
            this.CoursePath.ReadOnly = true;
            // 
            // CoursePathLabel
            // 
            resources.ApplyResources(this.CoursePathLabel, "CoursePathLabel");
            this.CoursePathLabel.Name = "CoursePathLabel";
            // 
            // CourseIcon
            // 
            resources.ApplyResources(this.CourseIcon, "CourseIcon");
            this.CourseIcon.Name = "CourseIcon";
            this.CourseIcon.TabStop = false;
            // 
            // BoxLink
            // 
            this.BoxLink.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.BoxLink, "BoxLink");
            this.BoxLink.Name = "BoxLink";
            // 
            // BoxLinkLabel
            // 
            resources.ApplyResources(this.BoxLinkLabel, "BoxLinkLabel");
            this.BoxLinkLabel.Name = "BoxLinkLabel";
            // 
            // CourseGuid
            // 
            this.CourseGuid.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.CourseGuid, "CourseGuid");
            this.CourseGuid.Name = "CourseGuid";
            this.CourseGuid.ReadOnly = true;
            // 
            // CourseGuidLabel
            // 
            resources.ApplyResources(this.CourseGuidLabel, "CourseGuidLabel");
            this.CourseGuidLabel.Name = "CourseGuidLabel";
            // 
            // CourseCopyrightLabel
            // 
            resources.ApplyResources(this.CourseCopyrightLabel, "CourseCopyrightLabel");
            this.CourseCopyrightLabel.Name = "CourseCopyrightLabel";
            // 
            // CourseCopyright
            // 
            this.CourseCopyright.AcceptsReturn = true;
            this.CourseCopyright.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.CourseCopyright, "CourseCopyright");
            this.CourseCopyright.Name = "CourseCopyright";
            // 
            // CoursePicture
            // 
            this.CoursePicture.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.CoursePicture, "CoursePicture");
            this.CoursePicture.Name = "CoursePicture";
            this.CoursePicture.TabStop = false;
            // 
            // CourseCuthorsLabel
            // 
            resources.ApplyResources(this.CourseCuthorsLabel, "CourseCuthorsLabel");
            this.CourseCuthorsLabel.Name = "CourseCuthorsLabel";
            // 
            // CourseAuthors
            // 
            this.CourseAuthors.AcceptsReturn = true;
            this.CourseAuthors.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.CourseAuthors, "CourseAuthors");
            this.CourseAuthors.Name = "CourseAuthors";
            // 
            // CourseDescription
            // 
            this.CourseDescription.AcceptsReturn = true;
            this.CourseDescription.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.CourseDescription, "CourseDescription");
            this.CourseDescription.Name = "CourseDescription";
            this.CourseDescription.Leave += new System.EventHandler(this.CourseDescription_Leave);
            // 
            // CourseDescriptionLang
            // 
            this.CourseDescriptionLang.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            this.CourseDescriptionLang.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CourseDescriptionLang.FormattingEnabled = true;
            resources.ApplyResources(this.CourseDescriptionLang, "CourseDescriptionLang");
            this.CourseDescriptionLang.Name = "CourseDescriptionLang";
            this.CourseDescriptionLang.SelectedIndexChanged += new System.EventHandler(this.descriptionLang_SelectedIndexChanged);
            // 
            // CourseDescriptionLabel
            // 
            resources.ApplyResources(this.CourseDescriptionLabel, "CourseDescriptionLabel");
            this.CourseDescriptionLabel.Name = "CourseDescriptionLabel";
            // 
            // CourseName
            // 
            this.CourseName.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.CourseName, "CourseName");
            this.CourseName.Name = "CourseName";
            // 
            // CourseNameLabel
            // 
            resources.ApplyResources(this.CourseNameLabel, "CourseNameLabel");
            this.CourseNameLabel.Name = "CourseNameLabel";
            // 
            // bOK
            // 
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.bOK, "bOK");
            this.bOK.Name = "bOK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // dataFileBox
            // 
            this.dataFileBox.BackColor = System.Drawing.Color.Transparent;
            this.dataFileBox.Controls.Add(this.version);
            this.dataFileBox.Controls.Add(this.versionLabel);
            this.dataFileBox.Controls.Add(this.overrides);
            this.dataFileBox.Controls.Add(this.overridesLabel);
            this.dataFileBox.Controls.Add(this.size);
            this.dataFileBox.Controls.Add(this.sizeLabel);
            this.dataFileBox.Controls.Add(this.files);
            this.dataFileBox.Controls.Add(this.filesLabel);
            resources.ApplyResources(this.dataFileBox, "dataFileBox");
            this.dataFileBox.Name = "dataFileBox";
            this.dataFileBox.TabStop = false;
            // 
            // version
            // 
            this.version.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.version, "version");
            this.version.Name = "version";
            this.version.ReadOnly = true;
            // 
            // versionLabel
            // 
            resources.ApplyResources(this.versionLabel, "versionLabel");
            this.versionLabel.Name = "versionLabel";
            // 
            // overrides
            // 
            this.overrides.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.overrides, "overrides");
            this.overrides.Name = "overrides";
            this.overrides.ReadOnly = true;
            // 
            // overridesLabel
            // 
            resources.ApplyResources(this.overridesLabel, "overridesLabel");
            this.overridesLabel.Name = "overridesLabel";
            // 
            // size
            // 
            this.size.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.size, "size");
            this.size.Name = "size";
            this.size.ReadOnly = true;
            // 
            // sizeLabel
            // 
            resources.ApplyResources(this.sizeLabel, "sizeLabel");
            this.sizeLabel.Name = "sizeLabel";
            // 
            // files
            // 
            this.files.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.files, "files");
            this.files.Name = "files";
            this.files.ReadOnly = true;
            // 
            // filesLabel
            // 
            resources.ApplyResources(this.filesLabel, "filesLabel");
            this.filesLabel.Name = "filesLabel";
            // 
            // statsBox
            // 
            this.statsBox.BackColor = System.Drawing.Color.Transparent;
            this.statsBox.Controls.Add(this.modified);
            this.statsBox.Controls.Add(this.modifiedLabel);
            this.statsBox.Controls.Add(this.created);
            this.statsBox.Controls.Add(this.createdLabel);
            this.statsBox.Controls.Add(this.inactive);
            this.statsBox.Controls.Add(this.inactiveLabel);
            this.statsBox.Controls.Add(this.exercises);
            this.statsBox.Controls.Add(this.exercisesLabel);
            this.statsBox.Controls.Add(this.pages);
            this.statsBox.Controls.Add(this.pagesLabel);
            resources.ApplyResources(this.statsBox, "statsBox");
            this.statsBox.Name = "statsBox";
            this.statsBox.TabStop = false;
            // 
            // modified
            // 
            this.modified.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.modified, "modified");
            this.modified.Name = "modified";
            this.modified.ReadOnly = true;
            // 
            // modifiedLabel
            // 
            resources.ApplyResources(this.modifiedLabel, "modifiedLabel");
            this.modifiedLabel.Name = "modifiedLabel";
            // 
            // created
            // 
            this.created.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.created, "created");
            this.created.Name = "created";
            this.created.ReadOnly = true;
            // 
            // createdLabel
            // 
            resources.ApplyResources(this.createdLabel, "createdLabel");
            this.createdLabel.Name = "createdLabel";
            // 
            // inactive
            // 
            this.inactive.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.inactive, "inactive");
            this.inactive.Name = "inactive";
            this.inactive.ReadOnly = true;
            // 
            // inactiveLabel
            // 
            resources.ApplyResources(this.inactiveLabel, "inactiveLabel");
            this.inactiveLabel.Name = "inactiveLabel";
            // 
            // exercises
            // 
            this.exercises.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.exercises, "exercises");
            this.exercises.Name = "exercises";
            this.exercises.ReadOnly = true;
            // 
            // exercisesLabel
            // 
            resources.ApplyResources(this.exercisesLabel, "exercisesLabel");
            this.exercisesLabel.Name = "exercisesLabel";
            // 
            // pages
            // 
            this.pages.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.pages, "pages");
            this.pages.Name = "pages";
            this.pages.ReadOnly = true;
            // 
            // pagesLabel
            // 
            resources.ApplyResources(this.pagesLabel, "pagesLabel");
            this.pagesLabel.Name = "pagesLabel";
            // 
            // selectImageDialog
            // 
            resources.ApplyResources(this.selectImageDialog, "selectImageDialog");
            this.selectImageDialog.ReadOnlyChecked = true;
            // 
            // PropertiesForm
            // 
            this.AcceptButton = this.bOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panel.ResumeLayout(false);
            this.patchBox.ResumeLayout(false);
            this.patchBox.PerformLayout();
            this.coverBox.ResumeLayout(false);
            this.coverBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CourseIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CoursePicture)).EndInit();
            this.dataFileBox.ResumeLayout(false);
            this.dataFileBox.PerformLayout();
            this.statsBox.ResumeLayout(false);
            this.statsBox.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label CourseTranslatorsLabel;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.GroupBox coverBox;
        private System.Windows.Forms.TextBox CourseTranslators;
        private System.Windows.Forms.Button pictureBtn;
        private System.Windows.Forms.Button bBoxLinkShow;
        private System.Windows.Forms.TextBox CoursePath;
        private System.Windows.Forms.Label CoursePathLabel;
        private System.Windows.Forms.PictureBox CourseIcon;
        private System.Windows.Forms.TextBox BoxLink;
        private System.Windows.Forms.Label BoxLinkLabel;
        private System.Windows.Forms.TextBox CourseGuid;
        private System.Windows.Forms.Label CourseGuidLabel;
        private System.Windows.Forms.Label CourseCopyrightLabel;
        private System.Windows.Forms.TextBox CourseCopyright;
        private System.Windows.Forms.PictureBox CoursePicture;
        private System.Windows.Forms.Label CourseCuthorsLabel;
        private System.Windows.Forms.TextBox CourseAuthors;
        private System.Windows.Forms.TextBox CourseDescription;
        private System.Windows.Forms.ComboBox CourseDescriptionLang;
        private System.Windows.Forms.Label CourseDescriptionLabel;
        private System.Windows.Forms.TextBox CourseName;
        private System.Windows.Forms.Label CourseNameLabel;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.GroupBox dataFileBox;
        private System.Windows.Forms.TextBox version;
        private System.Windows.Forms.Label versionLabel;
        private System.Windows.Forms.TextBox overrides;
        private System.Windows.Forms.Label overridesLabel;
        private System.Windows.Forms.TextBox size;
        private System.Windows.Forms.Label sizeLabel;
        private System.Windows.Forms.TextBox files;
        private System.Windows.Forms.Label filesLabel;
        private System.Windows.Forms.GroupBox statsBox;
        private System.Windows.Forms.TextBox modified;
        private System.Windows.Forms.Label modifiedLabel;
        private System.Windows.Forms.TextBox created;
        private System.Windows.Forms.Label createdLabel;
        private System.Windows.Forms.TextBox inactive;
        private System.Windows.Forms.Label inactiveLabel;
        private System.Windows.Forms.TextBox exercises;
        private System.Windows.Forms.Label exercisesLabel;
        private System.Windows.Forms.TextBox pages;
        private System.Windows.Forms.Label pagesLabel;
        private System.Windows.Forms.OpenFileDialog selectImageDialog;
        private System.Windows.Forms.GroupBox patchBox;
        private System.Windows.Forms.Label patchSizeLabel;
        private System.Windows.Forms.TextBox patchSize;
        private System.Windows.Forms.TextBox patchFiles;
        private System.Windows.Forms.Label patchFilesLabel;
        private System.Windows.Forms.Button bCoursePathShow;
        private System.Windows.Forms.TextBox patchVersion;
        private System.Windows.Forms.Label patchVersionLabel;
    }
}
