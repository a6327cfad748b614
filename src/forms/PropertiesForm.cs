/*
 * Shows a course's properties in a dialog and, when it is editable, writes the edited cover fields
 * back to the course. init fills every control from the course and its storage, and copies the
 * course's descriptions into a tracking dictionary. Changing the description language loads that
 * language's text from the copy, and leaving the description box stores the edited text back into
 * it. bOK_Click then hands the copy and the other fields to the course and saves it.
 * pictureBtn_Click writes a new cover image into storage at once, whether the dialog later ends
 * with OK or Cancel.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using ICSharpCode.SharpZipLib.Zip;
using DORDANOR.data.course;
using DORDANOR.controllers.interfaces;
using DORDANOR.data;
using DORDANOR.data.registry;
using DORDANOR.visualize.helpers;
using DORDANOR.data.files;

namespace DORDANOR.forms {
    public partial class PropertiesForm : CustomForm {
        private Course course;
        private Storage storage;
        /// <summary>
        /// Working copy of course.descriptions keyed by language number; edits collect here and
        /// reach the course only in bOK_Click.
        /// </summary>
        private DORDANOR.data.TrackingDictionary<int, string> descList;
        /// <summary>
        /// Set by bOK_Click when the title changed, so the caller can read it after the dialog
        /// closes; init clears it on every call.
        /// </summary>
        public bool renameRequired = false;
        private bool editable;
        
        public PropertiesForm() {
            InitializeComponent();
            InitializeForm(this.panel);
            // Runs after InitializeComponent because the text boxes must already exist to get the
            // Ctrl+A handler.
            AddCtrlAForEachControl(this);
        }

        /// <summary>
        /// Recurses into child containers, since the text boxes sit inside group boxes within the
        /// panel and are not direct children of the form.
        /// </summary>
        private void AddCtrlAForEachControl(Control parent) {
            foreach (Control ctrl in parent.Controls) {
                if (ctrl is TextBox) {
                    ctrl.KeyUp += new KeyEventHandler(TextBox_KeyUp);
                }
                if (ctrl.Controls.Count > 0) {
                    AddCtrlAForEachControl(ctrl);
                }
            }
        }

        /// <summary>
        /// Must be called before the dialog is used, as it is the only place course and storage are
        /// assigned and every handler relies on them. Layout is suspended while the many controls
        /// are filled and resumed once at the end.
        /// </summary>
        public void init(ICourseData data, bool editable) {
            this.SuspendLayout();
            this.course = data.course;
            this.storage = data.storage;
            this.editable = editable;
            this.renameRequired = false;

            /* Options */
            this.CourseName.ReadOnly = !editable;
            this.CourseAuthors.ReadOnly = !editable;
            this.CourseCopyright.ReadOnly = !editable;
            this.CourseDescription.ReadOnly = !editable;
            this.CourseTranslators.ReadOnly = !editable;
            this.BoxLink.ReadOnly = !editable;
            this.pictureBtn.Visible = editable;

            /* Cover page data */
            this.CourseName.Text = course.title;
            this.CourseGuid.Text = course.guid;
            this.CourseAuthors.Text = course.author;
            this.CourseCopyright.Text = course.rightsOwner;
            this.CoursePath.Text = storage.openedPath;
            this.CourseTranslators.Text = course.translators;
            // The link is stored without its scheme; the prefix is added for display here and
            // removed again in bOK_Click.
            this.BoxLink.Text = "http://" + course.boxLink;
            this.bBoxLinkShow.Enabled = course.boxLink != null && course.boxLink.Length>0;

            /* Statistics */
            this.pages.Text = course.items.countPages.ToString();
            this.exercises.Text = course.items.countExercises.ToString();
            this.inactive.Text = course.items.countInactive.ToString();
            this.created.Text = course.created.ToString("yyyy-MM-dd");
            this.modified.Text = course.modified.ToString("yyyy-MM-dd");

            /* Descriptions */
            this.descList = new TrackingDictionary<int, string>(course.descriptions);
            Language.fillLanguagesComboBox(this.CourseDescriptionLang, Reg.personal.uiLang, false);

            /* Files */
            this.files.Text = storage.archiveFilesCount.ToString();
            this.overrides.Text = storage.overrideFilesCount.ToString();
            this.size.Text = Txt.formatFileSize(storage.archiveSize);
            // The version shown is the one read from the course.xml stream, not the course's
            // in-memory version fields used for the patch below.
            Version origVer = this.getOriginalCourseVersion();
            this.version.Text = origVer.ToString();

            /* Patches */
            this.patchFiles.Text = storage.archivePatchFilesCount.ToString();
            this.patchSize.Text = Txt.formatFileSize(storage.archivePatchSize);
            // For example, major 2, minor 1 and save 5 give "2.1.5"; when there is no patch data
            // (size zero or less) a dash is shown instead.
            string patchVer = string.Format("{0}.{1}.{2}", course.versionMajor, course.versionMinor, course.versionSave);
            if (storage.archivePatchSize <= 0) patchVer = "-";
            this.patchVersion.Text = patchVer;

            /* Pictures */
            this.CoursePicture.ImageLocation = storage.getTempFileAbsolute("media/photo.gif",false);
            
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Reads course.xml node by node, remembering the name of the last opened element, and
        /// parses the first text node found while that name is "version". If no such text appears,
        /// it returns an empty Version, which prints as 0.0.
        /// </summary>
        public Version getOriginalCourseVersion() {
            string element = "";
            using (System.Xml.XmlReader reader = new System.Xml.XmlTextReader(this.storage.getInputStream("course.xml", true, true))) {
                while (reader.Read()) {
                    switch (reader.NodeType) {
                        case System.Xml.XmlNodeType.Element:
                            element = reader.Name;
                            break;
                        case System.Xml.XmlNodeType.Text:
                            switch (element) {
                                case "version": return new Version(reader.Value);
                            }
                            break;
                    }
                }
            }
            return new System.Version();
        }

        private void descriptionLang_SelectedIndexChanged(object sender, EventArgs e) {
            // SelectedIndex is -1 when nothing is selected, and then the description box is left
            // as it is.
            if (this.CourseDescriptionLang.SelectedIndex >= 0) {
                int lang = Language.FromInternationalString(this.CourseDescriptionLang.SelectedItem);
                if (!descList.ContainsKey(lang)) {
                    this.CourseDescription.Text = string.Empty;
                } else {
                    this.CourseDescription.Text = descList[lang];
                }
            }
        }

        /// <summary>
        /// Stores the trimmed text under the currently selected language, adding the key if that
        /// language had no description yet. Nothing is stored when the box is read-only.
        /// </summary>
        private void CourseDescription_Leave(object sender, EventArgs e) {
            if (!this.CourseDescription.ReadOnly) {
                int lang = Language.FromInternationalString(this.CourseDescriptionLang.SelectedItem);
                string description = this.CourseDescription.Text.Trim();
                if (descList.ContainsKey(lang)) {
                    descList[lang] = description;
                } else {
                    descList.Add(lang, description);
                }
            }
        }

        private void bBoxLinkShow_Click(object sender, EventArgs e) {
            try {
                // The link text is handed to the shell; if no program can open it, the failure is
                // ignored.
                System.Diagnostics.Process.Start(this.BoxLink.Text);
            } catch (System.ComponentModel.Win32Exception) {
                // nepodarilo sa otvorit prehliadac
            }
        }

        private void bCoursePathShow_Click(object sender, EventArgs e) {
            try {
                // The /e switch opens Explorer on the folder path shown in CoursePath; a launch
                // failure is reported in a message box.
                Process.Start("explorer.exe", string.Format("/e,{0}", this.CoursePath.Text));
            } catch (System.ComponentModel.Win32Exception err) {
                MessageBox.Show(err.Message);
            }
        }

        private void pictureBtn_Click(object sender, EventArgs e) {
            if (this.selectImageDialog.ShowDialog(this) == DialogResult.OK) {
                string filepath = this.selectImageDialog.FileName;
                using (ImageInfo info = new ImageInfo(filepath)) {
                    // The image must pass check() and be exactly 75 by 102 pixels; otherwise an
                    // error is shown and storage is not touched.
                    if (!info.check() || info.Width != 75 || info.Height != 102) {
                        Txt.MessageError(Txt.get("course.error.coversize"));
                        return;
                    }
                }
                // Copies the chosen file's bytes unchanged into media/photo.gif in storage, then
                // points the picture box at the refreshed temporary copy.
                using (Stream os = storage.getOutputStream("media/photo.gif")) {
                    using (Stream iStrm = File.Open(filepath, FileMode.Open, System.IO.FileAccess.Read)) {
                        storage.copyStream(iStrm, os);
                    }
                }
                this.CoursePicture.ImageLocation = storage.getTempFileAbsolute("media/photo.gif",false);
            }
        }

        /// <summary>
        /// Runs before the dialog closes with OK, because bOK has DialogResult.OK. In read-only
        /// mode nothing is written.
        /// </summary>
        private void bOK_Click(object sender, EventArgs e) {
            if (this.editable) {
                string previousTitle = course.title;
                course.title = CourseName.Text;
                course.author = CourseAuthors.Text;
                course.rightsOwner = CourseCopyright.Text;
                course.descriptions = this.descList;
                course.translators = this.CourseTranslators.Text;
                course.rightsOwner = this.CourseCopyright.Text;
                string boxLink = this.BoxLink.Text;
                if (boxLink.StartsWith("http://")) {
                    boxLink = boxLink.Substring(7);
                }
                course.boxLink = boxLink;
                course.save();
                // A changed title is only flagged here; acting on it is left to the caller through
                // renameRequired.
                if (!previousTitle.Equals(course.title)) {
                    this.renameRequired = true;
                }
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e) {
            CustomFormFoundation.Ctrl_A_KeyUp(sender, e);
        }
    }
}
