/*
 * Picks the audio file of a sound component from the media stored for a page, and also sets the
 * page number and the inline flag. buildList rebuilds the file list whenever the page choice
 * changes or a file is added. Each rebuild keeps the current selection if that media id is still
 * listed. On OK, the selected media id, the page number (0 for the current page) and the inline
 * flag are written back.
 */
using System;
using System.Windows.Forms;
using System.IO;
using DORDANOR.data.course;
using DORDANOR.visualize.components;
using DORDANOR.visualize.components.framework;
using DORDANOR.forms.components.media;

namespace DORDANOR.forms.components
{
    /// <summary>
    /// Edits a sound component: its media file, the page that holds it and the hidden player.
    /// </summary>
    public class SfxForm : CustomForm, DORDANOR.forms.components.interfaces.IComponentForm<SfxComponent>
    {
        private Panel panel;
        private Label labelFile;
        private ComboBox cbFile;
        private Button bAdd;
        private CheckBox cbItemId;
        private NumericUpDown numItemId;
        private CheckBox cbInline;
        private Button bOK;
        private Button bCancel;

        public SfxComponent result;
        private IComponentHost host;

        public SfxForm()
        {
            InitializeComponent();
            InitializeForm(panel);
        }

        public void init(SfxComponent comp, IComponentHost host)
        {
            // The host is stored before the checkbox and number are set. Those changes raise
            // handlers that call buildList, which reads host through itemId.
            this.host = host;
            this.result = comp;
            // An itemId of 0 stands for the current page. bOK_Click writes 0 back when the box is
            // unchecked, and the minimum of 1 on numItemId keeps a checked value nonzero.
            cbItemId.Checked = comp.itemId > 0;
            numItemId.Enabled = cbItemId.Checked;
            if (comp.itemId > 0) numItemId.Value = comp.itemId;
            cbInline.Checked = comp.inline;
            buildList(comp.file);
        }

        public void setContent(string text)
        {
        }

        private int itemId
        {
            // The page whose files are listed: the entered number, or the host's current page when
            // the box is unchecked.
            get { return cbItemId.Checked ? decimal.ToInt32(numItemId.Value) : host.data.itemBody.pageNum; }
        }

        /// <summary>
        /// Lists the sound files of the page and selects the one of the given media id.
        /// </summary>
        private void buildList(string mediaId)
        {
            cbFile.Items.Clear();
            foreach (string file in host.data.storage.listFiles(Media.getMediaNameNoExtension(itemId), true))
            {
                if (!Media.isAudioFile(file)) continue;
                int i = cbFile.Items.Add(Path.GetFileName(file));
                // If no file matches, nothing is selected, so selectedMediaId and the saved file
                // become null.
                if (Media.getMediaIdFromFileName(file) == mediaId) cbFile.SelectedIndex = i;
            }
        }

        private void cbItemId_CheckedChanged(object sender, EventArgs e)
        {
            numItemId.Enabled = cbItemId.Checked;
            // selectedMediaId is read before buildList clears the items, so the same media stays
            // selected when the new page also has it.
            buildList(selectedMediaId);
        }

        private void numItemId_ValueChanged(object sender, EventArgs e)
        {
            buildList(selectedMediaId);
        }

        private string selectedMediaId
        {
            get { return cbFile.SelectedItem != null ? Media.getMediaIdFromFileName(cbFile.SelectedItem.ToString()) : null; }
        }

        private void bAdd_Click(object sender, EventArgs e)
        {
            using (MediaForm form = new MediaForm(host, null))
            {
                string id = form.addFile();
                // A null id from addFile keeps the previous selection.
                buildList(id ?? selectedMediaId);
            }
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            result.file = selectedMediaId;
            result.itemId = cbItemId.Checked ? decimal.ToInt32(numItemId.Value) : 0;
            result.inline = cbInline.Checked;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.panel = new Panel();
            this.labelFile = new Label();
            this.cbFile = new ComboBox();
            this.bAdd = new Button();
            this.cbItemId = new CheckBox();
            this.numItemId = new NumericUpDown();
            this.cbInline = new CheckBox();
            this.bOK = new Button();
            this.bCancel = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // labelFile
            this.labelFile.Location = new System.Drawing.Point(12, 15);
            this.labelFile.Size = new System.Drawing.Size(80, 17);
            this.labelFile.Name = "labelFile";
            this.labelFile.Text = "Sound file:";
            this.panel.Controls.Add(this.labelFile);
            // cbFile
            this.cbFile.Location = new System.Drawing.Point(95, 12);
            this.cbFile.Size = new System.Drawing.Size(180, 21);
            this.cbFile.Name = "cbFile";
            this.cbFile.DropDownStyle = ComboBoxStyle.DropDownList;
            this.panel.Controls.Add(this.cbFile);
            // bAdd
            this.bAdd.Location = new System.Drawing.Point(282, 10);
            this.bAdd.Size = new System.Drawing.Size(86, 25);
            this.bAdd.Name = "bAdd";
            this.bAdd.Text = "Add...";
            this.bAdd.Click += new EventHandler(this.bAdd_Click);
            this.panel.Controls.Add(this.bAdd);
            // cbItemId
            this.cbItemId.Location = new System.Drawing.Point(12, 44);
            this.cbItemId.Size = new System.Drawing.Size(140, 20);
            this.cbItemId.Name = "cbItemId";
            this.cbItemId.Text = "From the page:";
            this.cbItemId.CheckedChanged += new EventHandler(this.cbItemId_CheckedChanged);
            this.panel.Controls.Add(this.cbItemId);
            // numItemId
            this.numItemId.Location = new System.Drawing.Point(155, 44);
            this.numItemId.Size = new System.Drawing.Size(80, 20);
            this.numItemId.Name = "numItemId";
            this.numItemId.Minimum = 1;
            this.numItemId.Maximum = 99999;
            this.numItemId.ValueChanged += new EventHandler(this.numItemId_ValueChanged);
            this.panel.Controls.Add(this.numItemId);
            // cbInline
            this.cbInline.Location = new System.Drawing.Point(12, 72);
            this.cbInline.Size = new System.Drawing.Size(300, 20);
            this.cbInline.Name = "cbInline";
            this.cbInline.Text = "Hidden player (inline)";
            this.panel.Controls.Add(this.cbInline);
            // bOK
            this.bOK.Location = new System.Drawing.Point(180, 133);
            this.bOK.Size = new System.Drawing.Size(90, 25);
            this.bOK.Name = "bOK";
            this.bOK.Text = "OK";
            this.bOK.Click += new EventHandler(this.bOK_Click);
            this.panel.Controls.Add(this.bOK);
            // bCancel
            this.bCancel.Location = new System.Drawing.Point(278, 133);
            this.bCancel.Size = new System.Drawing.Size(90, 25);
            this.bCancel.Name = "bCancel";
            this.bCancel.Text = "Cancel";
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.panel.Controls.Add(this.bCancel);
            // panel
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Size = new System.Drawing.Size(380, 170);
            this.panel.Name = "panel";
            // SfxForm
            this.AcceptButton = this.bOK;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(380, 170);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "SfxForm";
            this.Text = "Sound";
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
