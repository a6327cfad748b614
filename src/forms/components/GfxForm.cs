/*
 * Edits a GfxComponent in a modal dialog: init copies the component's fields into the controls,
 * and bOK_Click writes them back into the same object. Two file lists, main and alternate, show
 * the image files stored for an item, each headed by a "-" entry meaning no file. Selecting a file
 * shows an HTML preview in a WebBrowser, and for the main picture it also reads the natural size
 * into origWidth and origHeight. A width or height equal to that natural size is saved as 0. A
 * locked aspect ratio keeps the two size fields in proportion through the reference size in
 * currWidth and currHeight, and a control Tag of 1 makes the size handlers ignore changes made in
 * code.
 */
namespace DORDANOR.forms.components
{
    using DORDANOR.visualize.helpers;
    using System;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using DORDANOR.visualize.components;
    using DORDANOR.visualize.components.framework;
    using DORDANOR.data.course;
    using System.ComponentModel;
    using DORDANOR.data.template.areas;
    using DORDANOR.forms.components.media;
    using DORDANOR.forms.components.labels;

    public class GfxForm : CustomForm, DORDANOR.forms.components.interfaces.IComponentForm<GfxComponent>, IDisposable
    {
        /// <summary>
        /// Base widths offered in ScaleBase; a list index here equals the combo index, which is how
        /// bOK_Click maps the selection back to a width.
        /// </summary>
        private int[] scaleValues = new int[] { 512, 576, 640, 720, 800, 1024, 1120, 1280, 1440, 1600 };
        private IComponentHost host;
        /// <summary>
        /// The component handed to init, changed in place: bOK_Click and the media buttons write to
        /// this same object.
        /// </summary>
        public GfxComponent result;
        /// <summary>
        /// Reference size for the aspect-ratio lock; each size handler scales the other field by
        /// the ratio of the new value to this reference.
        /// </summary>
        private decimal currWidth;
        private decimal currHeight;
        /// <summary>
        /// Natural size of the main picture, set by loadImage; it stays 0 until a main file is
        /// previewed, and is 0 if the file can't be read as an image.
        /// </summary>
        private int origWidth;
        private int origHeight;

        public GfxForm()
        {
            // InitializeComponent must run first so that panel exists when it is handed to
            // InitializeForm.
            this.InitializeComponent();
            InitializeForm(this.panel);
        }

        public void init(GfxComponent comp, IComponentHost host)
        {
            // host and result are set before ItemId.Value, because a change to that value fires
            // ItemId_ValueChanged, and buildList reads both fields.
            this.host = host;
            this.result = comp;
            this.ItemId.Value = comp.itemId;
            // Only a positive id checks the box; with 0, buildList falls back to the host's
            // current page number.
            this.cbItemId.Checked = comp.itemId > 0;
            this.Space.Value = comp.space;
            this.Frame.Checked = comp.border;
            this.wValue.Value = comp.width;
            this.hValue.Value = comp.height;
            // Uses the original size as it stands when init runs; loadImage sets it only when a
            // main file gets selected.
            this.cbCustomSize.Checked = this.wValue.Value != origWidth || this.hValue.Value != origHeight;

            // Stays -1 when comp.scaleBase is not one of scaleValues.
            int scIndex = -1;
            this.ScaleBase.BeginUpdate();
            // Replaces the designer's resource items with labels computed for the host's
            // resolution.
            this.ScaleBase.Items.Clear();
            for (int r = 0; r < scaleValues.Length; r++)
            {
                int val = scaleValues[r];
                this.ScaleBase.Items.Add(formatScaleValue(val));
                if (comp.scaleBase == val) scIndex = r;
            }
            this.ScaleBase.EndUpdate();

            if (comp.scaleBase <= 0)
            {
                this.ScaleBase.SelectedIndex = -1;
                this.ScaleBase.Enabled = false;
                this.cbScaleBase.Checked = false;
            }
            else
            {
                // For a positive scaleBase that isn't listed, nothing is selected but the box
                // stays checked, so bOK_Click leaves result.scaleBase unchanged.
                this.ScaleBase.SelectedIndex = scIndex;
                this.ScaleBase.Enabled = true;
                this.cbScaleBase.Checked = true;
            }

            // The combo index and the ALIGN value are used interchangeably here and in bOK_Click,
            // so Float's item order must follow the enum's.
            this.Float.SelectedIndex = (int)comp.align;

            // Runs last so the lists can select the entries named by result.file and
            // result.altFile.
            buildList();
        }

        string formatScaleValue(int val)
        {
            // Integer arithmetic: if getWidth returns 1024, the value 1440 gives 102400 / 1440 =
            // 71, shown as "71% (1440px)".
            return string.Format("{0}% ({1}px)", Resolutions.getWidth(host.resolution) * 100 / val, val);
        }

        public void setContent(string text)
        {
        }

        public void PrepareResult()
        {
        }

        DialogResult DORDANOR.forms.components.interfaces.IComponentForm<GfxComponent>.ShowDialog(IWin32Window owner)
        {
            return ShowDialog(owner);
        }

        private void buildList()
        {
            ListViewItem item;

            // An id of 0 or less means no explicit item, so the current page number chooses whose
            // media folder is listed.
            int itemId = decimal.ToInt32(ItemId.Value);
            if (itemId <= 0) 
                itemId = host.data.itemBody.pageNum;

            string selected = null;
            string altSelected = null;

            // The stored name has no extension, so each list entry is compared with it without its
            // extension.
            if (result.file != null) 
                selected = Path.GetFileName(Media.getMediaNameNoExtension(itemId, result.file));

            if (result.altFile != null)
                altSelected = Path.GetFileName(Media.getMediaNameNoExtension(itemId, result.altFile));

            EmbFiles.BeginUpdate();
            AltFiles.BeginUpdate();

            EmbFiles.Items.Clear();
            AltFiles.Items.Clear();

            string itemName = Media.getMediaNameNoExtension(itemId);
            string[] files = host.data.storage.listFiles(itemName, true);

            // The "-" entry stands for no file and is selected when the component has none;
            // bOK_Click recognises it by its one-character text.
            item = new ListViewItem("-");
            if (selected == null) item.Selected = true;
            EmbFiles.Items.Add(item);

            item = new ListViewItem("-");
            if (altSelected == null) item.Selected = true;
            AltFiles.Items.Add(item);

            foreach (string fullName in files)
            {
                // Only image files are listed; any other stored file is skipped in both lists.
                if (!Media.isImageFile(fullName))
                    continue;

                string name = Path.GetFileName(fullName);

                item = new ListViewItem(name);
                // A match on the name without its extension, so a stored "pic" selects the entry
                // "pic.png".
                if (selected != null && Path.GetFileNameWithoutExtension(name) == selected)
                    item.Selected = true;

                EmbFiles.Items.Add(item);
                item = new ListViewItem(name);
                if (altSelected != null && Path.GetFileNameWithoutExtension(name) == altSelected)
                    item.Selected = true;

                AltFiles.Items.Add(item);
            }
            EmbFiles.EndUpdate();
            AltFiles.EndUpdate();
        }


        private void loadImage(string name, WebBrowser box)
        {
            // A null name returns at once, so the current preview and the state of bLabels stay as
            // they were.
            if (name == null) return;
            // calculate image size

            box.DocumentText = getHtml(name);

            string n = Path.GetFileName(name);
            // Enables the labels button only when a real file is being previewed.
            bLabels.Enabled = n != null && n != "-";

            // The original size, which the size fields and bOK_Click compare with, is the main
            // picture's, not the alternate's.
            if (box != this.EmbImage) return;
            Stream stream = host.data.storage.getInputStream(name, false);
            using (ImageInfo info = new ImageInfo(stream))
            {
                // If check() fails, the original size becomes 0 × 0.
                bool hasInfo = info.check();
                this.origWidth = hasInfo ? info.Width : 0;
                this.origHeight = hasInfo ? info.Height : 0;

                // Fills the size fields only when they are 0, that is when the component stores no
                // custom size. These assignments fire the size handlers, which take the values as
                // their first references.
                if (this.wValue.Value == 0) this.wValue.Value = this.origWidth;
                if (this.hValue.Value == 0) this.hValue.Value = this.origHeight;
            }
        }

        /// <summary>
        /// Builds a small page that shows the file as an image with zero margins. Attribute quotes
        /// are written as backquotes and turned into double quotes at the end, so the literals need
        /// no escaping.
        /// </summary>
        private string getHtml(string fileName)
        {
            StringBuilder content = new StringBuilder();
            content.AppendLine("<html xmlns=`http://www.w3.org/1999/xhtml` xml:lang=`en`>");
            content.AppendLine("<head>");
            content.AppendLine("  <title>SyroTro</title>");
            content.AppendLine("  <meta http-equiv=`Content-Type` content=`text/html; charset=utf-16`/>");
            content.AppendLine("  <style type=`text/css`>");
            content.AppendLine("  body");
            content.AppendLine("  {");
            content.AppendLine("    margin: 0px 0px 0px 0px;");
            content.AppendLine("    padding: 0px 0px 0px 0px;");
            content.AppendLine("    background-color: #FAFAFA;");
            content.AppendLine("  }");
            content.AppendLine("  </style>");
            content.Append("</head><body>");

            // resolution does not matter in prview
            TagImg img;
            Media.TYPE type = Media.getFileType(fileName);

            // Non-image files produce a page with an empty body.
            if (type == Media.TYPE.IMAGE)
            {
                img = new TagImg("gfx", RESOLUTION.RES_512);
                img.src = host.data.storage.getTempFileAbsolute(fileName, false);
                content.Append(img);
            }

            content.Append("</body></html>");
            return content.ToString().Replace('`', '"');
        }

        /// <summary>
        /// bOK carries DialogResult.OK, so this handler runs and the dialog then closes with OK.
        /// </summary>
        private void bOK_Click(object sender, EventArgs e)
        {
            string itemName;
            if (this.EmbFiles.SelectedItems.Count > 0)
            {
                itemName = this.EmbFiles.SelectedItems[0].Text;
                // A one-character text is the "-" entry, which clears the file; any other text is
                // turned back into a media id.
                this.result.file = itemName.Length > 1 ? Media.getMediaIdFromFileName(itemName) : null;
            }
            else this.result.file = null;

            if (this.AltFiles.SelectedItems.Count > 0)
            {
                itemName = this.AltFiles.SelectedItems[0].Text;
                this.result.altFile = itemName.Length > 1 ? Media.getMediaIdFromFileName(itemName) : null;
            }
            else this.result.altFile = null;

            this.result.itemId = decimal.ToInt32(ItemId.Value);
            this.result.space = decimal.ToInt16(Space.Value);
            this.result.border = Frame.Checked;
            // Example: with an origWidth of 800, a width of 800 is saved as 0 (natural size) and a
            // width of 400 as 400. The fields' maximum of 2000 keeps the value within Int16.
            this.result.width = (this.wValue.Value == this.origWidth) ? 0 : decimal.ToInt16(this.wValue.Value);
            this.result.height = (this.hValue.Value == this.origHeight) ? 0 : decimal.ToInt16(this.hValue.Value);

            // Checked with a selection stores that width; checked with no selection keeps the
            // existing value; unchecked stores 0.
            if (cbScaleBase.Checked)
            {
                if (ScaleBase.SelectedIndex >= 0)
                    result.scaleBase = scaleValues[ScaleBase.SelectedIndex];
            }
            else result.scaleBase = 0;

            this.result.align = (ALIGN)Float.SelectedIndex;
        }

        private void EmbFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.EmbFiles.SelectedItems.Count > 0)
            {
                string res = this.EmbFiles.SelectedItems[0].Text;
                // Choosing "-" or clearing the selection ends in loadImage(null), which keeps the
                // last preview.
                if (res != "-")
                {
                    // List texts are bare file names; the storage paths are under "media".
                    loadImage(Path.Combine("media", res), this.EmbImage);
                    return;
                }
            }
            loadImage(null, EmbImage);
        }

        private void AltFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.AltFiles.SelectedItems.Count > 0)
            {
                string res = this.AltFiles.SelectedItems[0].Text;
                if (res != "-")
                {
                    loadImage(Path.Combine("media", res), this.AltImage);
                    return;
                }
            }
            loadImage(null, AltImage);
        }

        /// <summary>
        /// Wired to bEmbChange. The file that addFile returns is stored on result right away, and
        /// buildList then shows it as selected.
        /// </summary>
        private void bEmbAdd_Click(object sender, EventArgs e)
        {
            string selected = null;
            if (this.EmbFiles.SelectedItems.Count > 0)
                selected = this.EmbFiles.SelectedItems[0].Text;

            using (MediaForm form = new MediaForm(host, selected))
            {
                this.result.file = form.addFile();
                buildList();
            }
        }

        private void bEmbManage_Click(object sender, EventArgs e)
        {
            string selected = null;
            if (this.EmbFiles.SelectedItems.Count > 0)
                selected = this.EmbFiles.SelectedItems[0].Text;

            using (MediaForm form = new MediaForm(host, selected))
            {
                form.ShowDialog(this);
                // Takes the file named by MediaForm after it closes, however it was closed, then
                // rebuilds the lists so the selection follows it.
                this.result.file = Media.getMediaIdFromFileName(form.SelectedFileName);
                buildList();
            }
        }

        /// <summary>
        /// Wired to bAltChange; works like bEmbAdd_Click but for the alternate picture.
        /// </summary>
        private void bAltAdd_Click(object sender, EventArgs e)
        {
            string selected = null;
            if (this.AltFiles.SelectedItems.Count > 0)
                selected = this.AltFiles.SelectedItems[0].Text;

            using (MediaForm form = new MediaForm(host, selected))
            {
                this.result.altFile = form.addFile();
                buildList();
            }
        }

        /// <summary>
        /// Works like bEmbManage_Click but for altFile.
        /// </summary>
        private void bAltManage_Click(object sender, EventArgs e)
        {
            string selected = null;
            if (this.AltFiles.SelectedItems.Count > 0)
                selected = this.AltFiles.SelectedItems[0].Text;

            using (MediaForm form = new MediaForm(host, selected))
            {
                form.ShowDialog(this);
                this.result.altFile = Media.getMediaIdFromFileName(form.SelectedFileName);
                buildList();
            }
        }


        /// <summary>
        /// Unchecking restores the natural size, which bOK_Click then saves as 0 × 0.
        /// </summary>
        private void cbCustomSize_CheckedChanged(object sender, EventArgs e)
        {
            hValue.Enabled = cbCustomSize.Checked;
            wValue.Enabled = cbCustomSize.Checked;
            cbAspectRatio.Enabled = cbCustomSize.Checked;

            if (!cbCustomSize.Checked)
            {
                // Tag 1 makes both size handlers return early, so restoring one field doesn't
                // rescale the other.
                this.hValue.Tag = 1;
                this.wValue.Tag = 1;
                this.hValue.Value = this.origHeight;
                this.wValue.Value = this.origWidth;
                this.hValue.Tag = 0;
                this.wValue.Tag = 0;
                // The references are reset to the natural size, so a later custom size scales from
                // there.
                this.currHeight = this.origHeight;
                this.currWidth = this.origWidth;
            }
        }

        private void cbScaleBase_CheckedChanged(object sender, EventArgs e)
        {
            ScaleBase.Enabled = cbScaleBase.Checked;
            if (cbScaleBase.Checked)
            {
                // Checking with nothing selected picks the first entry, 512.
                if (ScaleBase.SelectedIndex < 0)
                    ScaleBase.SelectedIndex = 0;
            }
            else ScaleBase.SelectedIndex = -1;
        }

        private void cbItemId_CheckedChanged(object sender, EventArgs e)
        {
            ItemId.Enabled = cbItemId.Checked;
            if (!cbItemId.Checked)
            {
                // Setting 0 fires ItemId_ValueChanged, so the lists rebuild for the current page.
                ItemId.Value = 0;
            }
        }

        /// <summary>
        /// Also handles bItemId's click. The old selections are cleared; buildList selects again
        /// from result's file names.
        /// </summary>
        private void ItemId_ValueChanged(object sender, EventArgs e)
        {
            this.EmbFiles.SelectedItems.Clear();
            this.AltFiles.SelectedItems.Clear();
            buildList();
        }

        private void wValue_ValueChanged(object sender, EventArgs e)
        {
            // Tag 1 is set by the other size handler or by cbCustomSize_CheckedChanged while they
            // set this field in code.
            if (wValue.Tag != null && wValue.Tag.Equals(1))
                return;

            // The first positive width, and any width set while the ratio is unlocked, becomes the
            // reference; the ratio is linked only once both references are set.
            if ((this.currWidth == 0 || !cbAspectRatio.Checked) && wValue.Value > 0)
                this.currWidth = wValue.Value;

            // Example: references 800 × 600, width set to 400, so the height becomes 600 × (400 /
            // 800) = 300 and the references become 400 × 300.
            if (cbAspectRatio.Checked && this.currWidth > 0 && this.currHeight > 0 && wValue.Value > 0)
            {
                hValue.Tag = 1;
                // The result is clamped to the field's maximum, so a large enough width can leave
                // the height short of the ratio.
                this.hValue.Value = Math.Min(hValue.Maximum, hValue.Value * (wValue.Value / this.currWidth));
                hValue.Tag = 0;

                // The references move to the new size, so the next change scales from here.
                this.currWidth = wValue.Value;
                this.currHeight = hValue.Value;
            }
        }

        /// <summary>
        /// Mirror of wValue_ValueChanged with width and height swapped.
        /// </summary>
        private void hValue_ValueChanged(object sender, EventArgs e)
        {
            if (hValue.Tag != null && hValue.Tag.Equals(1))
                return;

            if ((this.currHeight == 0 || !cbAspectRatio.Checked) && hValue.Value > 0)
                this.currHeight = hValue.Value;

            if (cbAspectRatio.Checked && this.currWidth > 0 && this.currHeight > 0 && hValue.Value > 0)
            {
                wValue.Tag = 1;
                this.wValue.Value = Math.Min(wValue.Maximum, wValue.Value * (hValue.Value / this.currHeight));
                wValue.Tag = 0;

                this.currHeight = hValue.Value;
                this.currWidth = wValue.Value;
            }
        }

        /// <summary>
        /// Opens LabelsForm on the selected main picture and the edited component; with no
        /// selection, nothing happens.
        /// </summary>
        private void bLabels_Click(object sender, EventArgs e)
        {
            if (this.EmbFiles.SelectedItems.Count > 0)
            {
                string res = this.EmbFiles.SelectedItems[0].Text;
                string fileName = Path.Combine("media", res);

                using (LabelsForm form = new LabelsForm(host, fileName, this.result))
                {
                    form.ShowDialog(this);
                }
            }
        }


        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Disposes the designer's component container, which owns imageList1, then the rest of the
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the events. bItemId's click reuses ItemId_ValueChanged,
        /// bEmbChange and bAltChange call the Add handlers, and the ScaleBase items loaded here are
        /// replaced by init.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GfxForm));
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupEmb = new System.Windows.Forms.Panel();
            this.bEmbManage = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.EmbImage = new System.Windows.Forms.WebBrowser();
            this.EmbFiles = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.bEmbChange = new System.Windows.Forms.Button();
            this.cbEmbFile = new System.Windows.Forms.Label();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.groupAlt = new System.Windows.Forms.Panel();
            this.bAltManage = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.AltImage = new System.Windows.Forms.WebBrowser();
            this.AltFiles = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.bAltChange = new System.Windows.Forms.Button();
            this.cbAltFile = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbCustomSize = new System.Windows.Forms.CheckBox();
            this.bLabels = new System.Windows.Forms.Button();
            this.cbAspectRatio = new System.Windows.Forms.CheckBox();
            this.FloatLabel = new System.Windows.Forms.Label();
            this.Float = new System.Windows.Forms.ComboBox();
            this.ScaleBase = new System.Windows.Forms.ComboBox();
            this.cbScaleBase = new System.Windows.Forms.CheckBox();
            this.hLabel2 = new System.Windows.Forms.Label();
            this.hValue = new System.Windows.Forms.NumericUpDown();
            this.wLabel2 = new System.Windows.Forms.Label();
            this.wValue = new System.Windows.Forms.NumericUpDown();
            this.SpaceLabel2 = new System.Windows.Forms.Label();
            this.Frame = new System.Windows.Forms.CheckBox();
            this.SpaceLabel1 = new System.Windows.Forms.Label();
            this.Space = new System.Windows.Forms.NumericUpDown();
            this.cbItemId = new System.Windows.Forms.CheckBox();
            this.ItemId = new System.Windows.Forms.NumericUpDown();
            this.panel = new System.Windows.Forms.Panel();
            this.bItemId = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupEmb.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.groupAlt.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.wValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Space)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemId)).BeginInit();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // bOK
            // 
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
            resources.ApplyResources(this.bCancel, "bCancel");
            this.bCancel.BackgroundImage = null;
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Font = null;
            this.bCancel.Name = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.BackgroundImage = null;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Font = null;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.BackgroundImage = null;
            this.tabPage1.Controls.Add(this.groupEmb);
            this.tabPage1.Controls.Add(this.cbEmbFile);
            this.tabPage1.Font = null;
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupEmb
            // 
            resources.ApplyResources(this.groupEmb, "groupEmb");
            this.groupEmb.BackgroundImage = null;
            this.groupEmb.Controls.Add(this.bEmbManage);
            this.groupEmb.Controls.Add(this.panel1);
            this.groupEmb.Controls.Add(this.EmbFiles);
            this.groupEmb.Controls.Add(this.bEmbChange);
            this.groupEmb.Font = null;
            this.groupEmb.Name = "groupEmb";
            // 
            // bEmbManage
            // 
            resources.ApplyResources(this.bEmbManage, "bEmbManage");
            this.bEmbManage.BackgroundImage = null;
            this.bEmbManage.Font = null;
            this.bEmbManage.ImageList = this.imageList1;
            this.bEmbManage.Name = "bEmbManage";
            this.bEmbManage.UseVisualStyleBackColor = true;
            this.bEmbManage.Click += new System.EventHandler(this.bEmbManage_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
            this.imageList1.Images.SetKeyName(0, "MediaAdd.bmp");
            this.imageList1.Images.SetKeyName(1, "MediaEdit2.bmp");
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackgroundImage = null;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.EmbImage);
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            // 
            // EmbImage
            // 
            resources.ApplyResources(this.EmbImage, "EmbImage");
            this.EmbImage.MinimumSize = new System.Drawing.Size(27, 25);
            this.EmbImage.Name = "EmbImage";
            this.EmbImage.ScrollBarsEnabled = false;
            // 
            // EmbFiles
            // 
            resources.ApplyResources(this.EmbFiles, "EmbFiles");
            this.EmbFiles.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(254)))));
            this.EmbFiles.BackgroundImage = null;
            this.EmbFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.EmbFiles.Font = null;
            this.EmbFiles.FullRowSelect = true;
            this.EmbFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.EmbFiles.HideSelection = false;
            this.EmbFiles.MultiSelect = false;
            this.EmbFiles.Name = "EmbFiles";
            this.EmbFiles.UseCompatibleStateImageBehavior = false;
            this.EmbFiles.View = System.Windows.Forms.View.Details;
            this.EmbFiles.SelectedIndexChanged += new System.EventHandler(this.EmbFiles_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // bEmbChange
            // 
            resources.ApplyResources(this.bEmbChange, "bEmbChange");
            this.bEmbChange.BackgroundImage = null;
            this.bEmbChange.Font = null;
            this.bEmbChange.ImageList = this.imageList1;
            this.bEmbChange.Name = "bEmbChange";
            this.bEmbChange.UseVisualStyleBackColor = true;
            this.bEmbChange.Click += new System.EventHandler(this.bEmbAdd_Click);
            // 
            // cbEmbFile
            // 
            resources.ApplyResources(this.cbEmbFile, "cbEmbFile");
            this.cbEmbFile.Name = "cbEmbFile";
            // 
            // tabPage4
            // 
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.BackgroundImage = null;
            this.tabPage4.Controls.Add(this.groupAlt);
            this.tabPage4.Controls.Add(this.cbAltFile);
            this.tabPage4.Font = null;
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // groupAlt
            // 
            resources.ApplyResources(this.groupAlt, "groupAlt");
            this.groupAlt.BackgroundImage = null;
            this.groupAlt.Controls.Add(this.bAltManage);
            this.groupAlt.Controls.Add(this.panel2);
            this.groupAlt.Controls.Add(this.AltFiles);
            this.groupAlt.Controls.Add(this.bAltChange);
            this.groupAlt.Font = null;
            this.groupAlt.Name = "groupAlt";
            // 
            // bAltManage
            // 
            resources.ApplyResources(this.bAltManage, "bAltManage");
            this.bAltManage.BackgroundImage = null;
            this.bAltManage.Font = null;
            this.bAltManage.ImageList = this.imageList1;
            this.bAltManage.Name = "bAltManage";
            this.bAltManage.UseVisualStyleBackColor = true;
            this.bAltManage.Click += new System.EventHandler(this.bAltManage_Click);
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackgroundImage = null;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.AltImage);
            this.panel2.Font = null;
            this.panel2.Name = "panel2";
            // 
            // AltImage
            // 
            resources.ApplyResources(this.AltImage, "AltImage");
            this.AltImage.MinimumSize = new System.Drawing.Size(27, 25);
            this.AltImage.Name = "AltImage";
            this.AltImage.ScrollBarsEnabled = false;
            // 
            // AltFiles
            // 
            resources.ApplyResources(this.AltFiles, "AltFiles");
            this.AltFiles.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(254)))));
            this.AltFiles.BackgroundImage = null;
            this.AltFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this.AltFiles.Font = null;
            this.AltFiles.FullRowSelect = true;
            this.AltFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.AltFiles.HideSelection = false;
            this.AltFiles.MultiSelect = false;
            this.AltFiles.Name = "AltFiles";
            this.AltFiles.UseCompatibleStateImageBehavior = false;
            this.AltFiles.View = System.Windows.Forms.View.Details;
            this.AltFiles.SelectedIndexChanged += new System.EventHandler(this.AltFiles_SelectedIndexChanged);
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // bAltChange
            // 
            resources.ApplyResources(this.bAltChange, "bAltChange");
            this.bAltChange.BackgroundImage = null;
            this.bAltChange.Font = null;
            this.bAltChange.ImageList = this.imageList1;
            this.bAltChange.Name = "bAltChange";
            this.bAltChange.UseVisualStyleBackColor = true;
            this.bAltChange.Click += new System.EventHandler(this.bAltAdd_Click);
            // 
            // cbAltFile
            // 
            resources.ApplyResources(this.cbAltFile, "cbAltFile");
            this.cbAltFile.Name = "cbAltFile";
            // 
            // tabPage2
            // 
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.BackgroundImage = null;
            this.tabPage2.Controls.Add(this.groupBox4);
            this.tabPage2.Font = null;
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.BackgroundImage = null;
            this.groupBox4.Controls.Add(this.label2);
            this.groupBox4.Controls.Add(this.label1);
            this.groupBox4.Controls.Add(this.cbCustomSize);
            this.groupBox4.Controls.Add(this.bLabels);
            this.groupBox4.Controls.Add(this.cbAspectRatio);
            this.groupBox4.Controls.Add(this.FloatLabel);
            this.groupBox4.Controls.Add(this.Float);
            this.groupBox4.Controls.Add(this.ScaleBase);
            this.groupBox4.Controls.Add(this.cbScaleBase);
            this.groupBox4.Controls.Add(this.hLabel2);
            this.groupBox4.Controls.Add(this.hValue);
            this.groupBox4.Controls.Add(this.wLabel2);
            this.groupBox4.Controls.Add(this.wValue);
            this.groupBox4.Controls.Add(this.SpaceLabel2);
            this.groupBox4.Controls.Add(this.Frame);
            this.groupBox4.Controls.Add(this.SpaceLabel1);
            this.groupBox4.Controls.Add(this.Space);
            this.groupBox4.Font = null;
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Font = null;
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // cbCustomSize
            // 
            resources.ApplyResources(this.cbCustomSize, "cbCustomSize");
            this.cbCustomSize.BackgroundImage = null;
            this.cbCustomSize.Font = null;
            this.cbCustomSize.Name = "cbCustomSize";
            this.cbCustomSize.UseVisualStyleBackColor = true;
            this.cbCustomSize.CheckedChanged += new System.EventHandler(this.cbCustomSize_CheckedChanged);
            // 
            // bLabels
            // 
            resources.ApplyResources(this.bLabels, "bLabels");
            this.bLabels.BackgroundImage = null;
            this.bLabels.Font = null;
            this.bLabels.Name = "bLabels";
            this.bLabels.UseVisualStyleBackColor = true;
            this.bLabels.Click += new System.EventHandler(this.bLabels_Click);
            // 
            // cbAspectRatio
            // 
            resources.ApplyResources(this.cbAspectRatio, "cbAspectRatio");
            this.cbAspectRatio.BackgroundImage = null;
            this.cbAspectRatio.Checked = true;
            this.cbAspectRatio.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAspectRatio.Font = null;
            this.cbAspectRatio.Name = "cbAspectRatio";
            this.cbAspectRatio.UseVisualStyleBackColor = true;
            // 
            // FloatLabel
            // 
            resources.ApplyResources(this.FloatLabel, "FloatLabel");
            this.FloatLabel.Font = null;
            this.FloatLabel.Name = "FloatLabel";
            // 
            // Float
            // 
            resources.ApplyResources(this.Float, "Float");
            this.Float.BackgroundImage = null;
            this.Float.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Float.Font = null;
            this.Float.FormattingEnabled = true;
            this.Float.Items.AddRange(new object[] {
            resources.GetString("Float.Items"),
            resources.GetString("Float.Items1"),
            resources.GetString("Float.Items2"),
            resources.GetString("Float.Items3")});
            this.Float.Name = "Float";
            // 
            // ScaleBase
            // 
            resources.ApplyResources(this.ScaleBase, "ScaleBase");
            this.ScaleBase.BackgroundImage = null;
            this.ScaleBase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ScaleBase.Font = null;
            this.ScaleBase.FormattingEnabled = true;
            this.ScaleBase.Items.AddRange(new object[] {
            resources.GetString("ScaleBase.Items"),
            resources.GetString("ScaleBase.Items1"),
            resources.GetString("ScaleBase.Items2"),
            resources.GetString("ScaleBase.Items3"),
            resources.GetString("ScaleBase.Items4"),
            resources.GetString("ScaleBase.Items5"),
            resources.GetString("ScaleBase.Items6"),
            resources.GetString("ScaleBase.Items7")});
            this.ScaleBase.Name = "ScaleBase";
            // 
            // cbScaleBase
            // 
            resources.ApplyResources(this.cbScaleBase, "cbScaleBase");
            this.cbScaleBase.BackgroundImage = null;
            this.cbScaleBase.Font = null;
            this.cbScaleBase.Name = "cbScaleBase";
            this.cbScaleBase.UseVisualStyleBackColor = true;
            this.cbScaleBase.CheckedChanged += new System.EventHandler(this.cbScaleBase_CheckedChanged);
            // 
            // hLabel2
            // 
            resources.ApplyResources(this.hLabel2, "hLabel2");
            this.hLabel2.Font = null;
            this.hLabel2.Name = "hLabel2";
            // 
            // hValue
            // 
            resources.ApplyResources(this.hValue, "hValue");
            this.hValue.Font = null;
            this.hValue.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.hValue.Name = "hValue";
            this.hValue.ValueChanged += new System.EventHandler(this.hValue_ValueChanged);
            // 
            // wLabel2
            // 
            resources.ApplyResources(this.wLabel2, "wLabel2");
            this.wLabel2.Font = null;
            this.wLabel2.Name = "wLabel2";
            // 
            // wValue
            // 
            resources.ApplyResources(this.wValue, "wValue");
            this.wValue.Font = null;
            this.wValue.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.wValue.Name = "wValue";
            this.wValue.ValueChanged += new System.EventHandler(this.wValue_ValueChanged);
            // 
            // SpaceLabel2
            // 
            resources.ApplyResources(this.SpaceLabel2, "SpaceLabel2");
            this.SpaceLabel2.Font = null;
            this.SpaceLabel2.Name = "SpaceLabel2";
            // 
            // Frame
            // 
            resources.ApplyResources(this.Frame, "Frame");
            this.Frame.BackgroundImage = null;
            this.Frame.Font = null;
            this.Frame.Name = "Frame";
            this.Frame.UseVisualStyleBackColor = true;
            // 
            // SpaceLabel1
            // 
            resources.ApplyResources(this.SpaceLabel1, "SpaceLabel1");
            this.SpaceLabel1.Font = null;
            this.SpaceLabel1.Name = "SpaceLabel1";
            // 
            // Space
            // 
            resources.ApplyResources(this.Space, "Space");
            this.Space.Font = null;
            this.Space.Name = "Space";
            // 
            // cbItemId
            // 
            resources.ApplyResources(this.cbItemId, "cbItemId");
            this.cbItemId.BackColor = System.Drawing.Color.Transparent;
            this.cbItemId.BackgroundImage = null;
            this.cbItemId.Font = null;
            this.cbItemId.Name = "cbItemId";
            this.cbItemId.UseVisualStyleBackColor = false;
            this.cbItemId.CheckedChanged += new System.EventHandler(this.cbItemId_CheckedChanged);
            // 
            // ItemId
            // 
            resources.ApplyResources(this.ItemId, "ItemId");
            this.ItemId.Font = null;
            this.ItemId.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.ItemId.Name = "ItemId";
            this.ItemId.ValueChanged += new System.EventHandler(this.ItemId_ValueChanged);
            // 
            // panel
            // 
            resources.ApplyResources(this.panel, "panel");
            this.panel.BackgroundImage = null;
            this.panel.Controls.Add(this.bItemId);
            this.panel.Controls.Add(this.cbItemId);
            this.panel.Controls.Add(this.tabControl1);
            this.panel.Controls.Add(this.ItemId);
            this.panel.Controls.Add(this.bCancel);
            this.panel.Controls.Add(this.bOK);
            this.panel.Font = null;
            this.panel.Name = "panel";
            // 
            // bItemId
            // 
            resources.ApplyResources(this.bItemId, "bItemId");
            this.bItemId.BackgroundImage = null;
            this.bItemId.Font = null;
            this.bItemId.Name = "bItemId";
            this.bItemId.UseVisualStyleBackColor = true;
            this.bItemId.Click += new System.EventHandler(this.ItemId_ValueChanged);
            // 
            // GfxForm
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
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GfxForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.groupEmb.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.groupAlt.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.wValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Space)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemId)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Controls created by InitializeComponent; the handlers above refer to them by these
        /// names.
        /// </summary>
        System.Windows.Forms.Button bOK;
        System.Windows.Forms.Button bCancel;
        System.Windows.Forms.TabControl tabControl1;
        System.Windows.Forms.TabPage tabPage1;
        /// <summary>
        /// Single-select list of main picture files; its first entry is always "-".
        /// </summary>
        System.Windows.Forms.ListView EmbFiles;
        System.Windows.Forms.TabPage tabPage2;
        System.Windows.Forms.GroupBox groupBox4;
        System.Windows.Forms.CheckBox Frame;
        System.Windows.Forms.Label SpaceLabel1;
        System.Windows.Forms.NumericUpDown Space;
        System.Windows.Forms.ColumnHeader columnHeader1;
        System.Windows.Forms.Label SpaceLabel2;
        /// <summary>
        /// Single-select list of alternate picture files, built in step with EmbFiles by buildList.
        /// </summary>
        System.Windows.Forms.ListView AltFiles;
        System.Windows.Forms.ColumnHeader columnHeader2;
        System.Windows.Forms.Button bAltChange;
        System.Windows.Forms.Label hLabel2;
        System.Windows.Forms.NumericUpDown hValue;
        System.Windows.Forms.Label wLabel2;
        System.Windows.Forms.NumericUpDown wValue;
        System.Windows.Forms.Label cbEmbFile;
        System.Windows.Forms.Button bEmbChange;
        System.Windows.Forms.Label cbAltFile;
        System.Windows.Forms.ImageList imageList1;

        System.Windows.Forms.CheckBox cbItemId;
        System.Windows.Forms.NumericUpDown ItemId;
        System.Windows.Forms.ComboBox ScaleBase;
        System.Windows.Forms.CheckBox cbScaleBase;
        /// <summary>
        /// Preview of the main picture; loadImage reads the natural size only for this box.
        /// </summary>
        System.Windows.Forms.WebBrowser EmbImage;
        System.Windows.Forms.Panel panel1;
        System.Windows.Forms.Panel panel2;
        System.Windows.Forms.WebBrowser AltImage;
        System.Windows.Forms.Panel panel;

        System.Windows.Forms.TabPage tabPage4;
        System.Windows.Forms.Panel groupEmb;
        System.Windows.Forms.Panel groupAlt;
        System.Windows.Forms.Button bItemId;
        System.Windows.Forms.Label FloatLabel;
        System.Windows.Forms.ComboBox Float;
        System.Windows.Forms.CheckBox cbAspectRatio;
        System.Windows.Forms.Button bEmbManage;
        System.Windows.Forms.Button bAltManage;
        System.Windows.Forms.Button bLabels;

        System.Windows.Forms.CheckBox cbCustomSize;
        System.Windows.Forms.Label label2;
        System.Windows.Forms.Label label1;
        #endregion

    }
}
