/*
 * Edits a page preview link in place. init loads the page number, raised to zero if negative, and
 * the content's inner XML; OK writes both back into the same component. Link text is stored as XML
 * markup when it parses, otherwise as plain text, and an empty box stores no content.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using DORDANOR.visualize.components;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.forms.components
{
    /// <summary>
    /// Edits a link that shows another page in a preview: the page number and the link text.
    /// </summary>
    public class PreviewForm : CustomForm, DORDANOR.forms.components.interfaces.IComponentForm<PreviewComponent>
    {
        private Panel panel;
        private Label labelPage;
        private NumericUpDown numPage;
        private Label labelContent;
        private TextBox tbContent;
        private Button bOK;
        private Button bCancel;

        public PreviewComponent result;

        public PreviewForm()
        {
            InitializeComponent();
            InitializeForm(panel);
        }

        public void init(PreviewComponent comp, IComponentHost host)
        {
            this.result = comp;
            // NumericUpDown rejects values below its default Minimum of 0, so an id of -1 is shown
            // as 0.
            numPage.Value = Math.Max(0, comp.id);
            if (comp.content != null) tbContent.Text = comp.content.InnerXml;
        }

        /// <summary>
        /// The content selected in the page becomes the link text.
        /// </summary>
        public void setContent(string text)
        {
            if (!String.IsNullOrEmpty(text)) tbContent.Text = text;
        }

        /// <summary>
        /// The text as XML content; text that is not well-formed XML is kept as plain text.
        /// </summary>
        private static XmlNode toContent(string text)
        {
            XmlDocumentFragment fragment = new XmlDocument().CreateDocumentFragment();
            // Setting InnerXml parses the text, so "a <b>c</b>" becomes a text node and an
            // element; "a < b" fails to parse and InnerText keeps it as one escaped text node.
            try { fragment.InnerXml = text; }
            catch (XmlException) { fragment.InnerText = text; }
            return fragment;
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            // The control has no decimal places, so the conversion loses nothing.
            result.id = decimal.ToInt32(numPage.Value);
            result.content = tbContent.Text.Length > 0 ? toContent(tbContent.Text) : null;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.panel = new Panel();
            this.labelPage = new Label();
            this.numPage = new NumericUpDown();
            this.labelContent = new Label();
            this.tbContent = new TextBox();
            this.bOK = new Button();
            this.bCancel = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // labelPage
            this.labelPage.Location = new System.Drawing.Point(12, 15);
            this.labelPage.Size = new System.Drawing.Size(100, 17);
            this.labelPage.Name = "labelPage";
            this.labelPage.Text = "Page number:";
            this.panel.Controls.Add(this.labelPage);
            // numPage
            this.numPage.Location = new System.Drawing.Point(115, 12);
            this.numPage.Size = new System.Drawing.Size(90, 20);
            this.numPage.Name = "numPage";
            this.numPage.Maximum = 99999;
            this.panel.Controls.Add(this.numPage);
            // labelContent
            this.labelContent.Location = new System.Drawing.Point(12, 43);
            this.labelContent.Size = new System.Drawing.Size(356, 17);
            this.labelContent.Name = "labelContent";
            this.labelContent.Text = "Link text:";
            this.panel.Controls.Add(this.labelContent);
            // tbContent
            this.tbContent.Location = new System.Drawing.Point(12, 62);
            this.tbContent.Size = new System.Drawing.Size(356, 70);
            this.tbContent.Name = "tbContent";
            this.tbContent.Multiline = true;
            this.tbContent.ScrollBars = ScrollBars.Vertical;
            this.panel.Controls.Add(this.tbContent);
            // bOK
            this.bOK.Location = new System.Drawing.Point(180, 153);
            this.bOK.Size = new System.Drawing.Size(90, 25);
            this.bOK.Name = "bOK";
            this.bOK.Text = "OK";
            this.bOK.Click += new EventHandler(this.bOK_Click);
            this.panel.Controls.Add(this.bOK);
            // bCancel
            this.bCancel.Location = new System.Drawing.Point(278, 153);
            this.bCancel.Size = new System.Drawing.Size(90, 25);
            this.bCancel.Name = "bCancel";
            this.bCancel.Text = "Cancel";
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.panel.Controls.Add(this.bCancel);
            // panel
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Size = new System.Drawing.Size(380, 190);
            this.panel.Name = "panel";
            // PreviewForm
            this.AcceptButton = this.bOK;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(380, 190);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "PreviewForm";
            this.Text = "Page preview";
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
