/*
 * A dialog that lists the current page's media files from the host's storage and lets the user
 * add, replace or delete them. Each add copies a chosen file under a name built from the page
 * number and a media id. It first removes any file already stored under that id, then rebuilds the
 * list with the new file selected. The question and answer sounds use the fixed ids "q" and "a".
 * Other files take the first free id found by stepping from "b" with getNextMediaId, skipping "q".
 * SelectedFileName reports the list's selection, or else the last file added or the name passed
 * in.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DORDANOR.data.course;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.forms.components.media
{
    /// <summary>
    /// The media files of the current page (media/NNNNN + id + extension): the question sound
    /// (id "q"), the answer sound (id "a") and the files that the page's components use.
    /// </summary>
    public class MediaForm : CustomForm
    {
        private IComponentHost host;
        private string selectedFile;

        private Panel panel;
        private ListBox lbFiles;
        private Button bAdd;
        private Button bQuestionSound;
        private Button bAnswerSound;
        private Button bDelete;
        private Button bClose;

        public MediaForm(IComponentHost host, string selectedFile)
        {
            InitializeComponent();
            InitializeForm(panel);
            this.host = host;
            this.selectedFile = selectedFile;
            buildList();
        }

        /// <summary>
        /// The file name chosen in the list (e.g. 00042b.jpg), or null.
        /// </summary>
        public string SelectedFileName
        {
            // With nothing selected it falls back to selectedFile, which is null after a delete.
            get { return lbFiles.SelectedItem != null ? lbFiles.SelectedItem.ToString() : selectedFile; }
        }

        /// <summary>
        /// Asks for a file and adds it to the page under the next free media id, which it returns
        /// (null when no file is chosen).
        /// </summary>
        public string addFile()
        {
            // "a" and "q" are the answer and question sounds.
            string id = "b";
            while (id == "q" || Media.seekForMedia(host.data.storage, pageNum, id) != null) id = Media.getNextMediaId(id);
            // The id is returned only if a file was actually copied; a cancelled open dialog
            // yields null.
            return addFile(id) ? id : null;
        }

        private bool addFile(string id)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                // Cancelling the open dialog leaves storage untouched and reports false.
                if (dlg.ShowDialog(this) != DialogResult.OK) return false;
                addFile(id, dlg.FileName);
            }
            return true;
        }

        /// <summary>
        /// Copies the chosen file into the page under the media id, in place of the file stored
        /// under it.
        /// </summary>
        internal void addFile(string id, string fileName)
        {
            string old = Media.seekForMedia(host.data.storage, pageNum, id);
            // Whatever seekForMedia finds under this id is deleted before the copy, so a
            // replacement with a different extension does not leave the old file behind.
            if (old != null) host.data.storage.delete(old);
            // The extension is lower-cased, so a chosen Photo.JPG is stored ending in .jpg.
            string name = Media.getMediaNameNoExtension(pageNum, id) + Path.GetExtension(fileName).ToLower();
            host.data.storage.copyFile(fileName, name);
            // Remembering the new name is what makes buildList select it.
            selectedFile = Path.GetFileName(name);
            buildList();
        }

        private int pageNum { get { return host.data.itemBody.pageNum; } }

        private string[] pageFiles()
        {
            return host.data.storage.listFiles(Media.getMediaNameNoExtension(pageNum), true);
        }

        private void buildList()
        {
            lbFiles.BeginUpdate();
            lbFiles.Items.Clear();
            foreach (string file in pageFiles())
            {
                int i = lbFiles.Items.Add(Path.GetFileName(file));
                // The match is an exact string comparison, so the entry is selected only when its
                // name equals selectedFile, case included.
                if (Path.GetFileName(file) == selectedFile) lbFiles.SelectedIndex = i;
            }
            lbFiles.EndUpdate();
        }

        private void bAdd_Click(object sender, EventArgs e)
        {
            addFile();
        }

        private void bQuestionSound_Click(object sender, EventArgs e)
        {
            addFile("q");
        }

        private void bAnswerSound_Click(object sender, EventArgs e)
        {
            addFile("a");
        }

        private void bDelete_Click(object sender, EventArgs e)
        {
            if (lbFiles.SelectedItem == null) return;
            // The list holds bare file names, so the directory of the page's media name is put in
            // front to form the storage path.
            host.data.storage.delete(Path.GetDirectoryName(Media.getMediaNameNoExtension(pageNum)) + "/" + lbFiles.SelectedItem);
            // Clearing selectedFile keeps SelectedFileName from reporting the deleted file.
            selectedFile = null;
            buildList();
        }

        private void InitializeComponent()
        {
            this.panel = new Panel();
            this.lbFiles = new ListBox();
            this.bAdd = new Button();
            this.bQuestionSound = new Button();
            this.bAnswerSound = new Button();
            this.bDelete = new Button();
            this.bClose = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            this.panel.Controls.Add(this.lbFiles);
            this.panel.Controls.Add(this.bAdd);
            this.panel.Controls.Add(this.bQuestionSound);
            this.panel.Controls.Add(this.bAnswerSound);
            this.panel.Controls.Add(this.bDelete);
            this.panel.Controls.Add(this.bClose);
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Size = new System.Drawing.Size(400, 260);
            this.panel.Name = "panel";
            this.lbFiles.Location = new System.Drawing.Point(12, 12);
            this.lbFiles.Size = new System.Drawing.Size(240, 236);
            this.lbFiles.Name = "lbFiles";
            this.bAdd.Location = new System.Drawing.Point(262, 12);
            this.bAdd.Size = new System.Drawing.Size(126, 25);
            this.bAdd.Text = "Add...";
            this.bAdd.Click += new EventHandler(this.bAdd_Click);
            this.bQuestionSound.Location = new System.Drawing.Point(262, 43);
            this.bQuestionSound.Size = new System.Drawing.Size(126, 25);
            this.bQuestionSound.Text = "Question sound...";
            this.bQuestionSound.Click += new EventHandler(this.bQuestionSound_Click);
            this.bAnswerSound.Location = new System.Drawing.Point(262, 74);
            this.bAnswerSound.Size = new System.Drawing.Size(126, 25);
            this.bAnswerSound.Text = "Answer sound...";
            this.bAnswerSound.Click += new EventHandler(this.bAnswerSound_Click);
            this.bDelete.Location = new System.Drawing.Point(262, 105);
            this.bDelete.Size = new System.Drawing.Size(126, 25);
            this.bDelete.Text = "Delete";
            this.bDelete.Click += new EventHandler(this.bDelete_Click);
            this.bClose.DialogResult = DialogResult.OK;
            this.bClose.Location = new System.Drawing.Point(262, 223);
            this.bClose.Size = new System.Drawing.Size(126, 25);
            this.bClose.Text = "Close";
            this.AcceptButton = this.bClose;
            this.CancelButton = this.bClose;
            this.ClientSize = new System.Drawing.Size(400, 260);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "MediaForm";
            this.Text = "Page media";
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
