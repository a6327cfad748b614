/*
 * Edits a translation component: a sentence and up to two translations, each tied to one language
 * or to none. The texts are shown as the inner XML of the stored nodes, and toContent turns them
 * back into XML on OK. A language list position is the stored language key plus one, so position 0
 * means key -1, any language.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;
using DORDANOR.data;
using DORDANOR.visualize.components;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.forms.components
{
    /// <summary>
    /// Edits a sentence with its translations (at most two, each in its own language).
    /// </summary>
    public class TranslationForm : CustomForm, DORDANOR.forms.components.interfaces.IComponentForm<TranslationComponent>
    {
        private Panel panel;
        private Label labelSentence;
        private TextBox tbSentence;
        private Label labelTranslation1;
        private ComboBox cbLang1;
        private TextBox tbTranslation1;
        private Label labelTranslation2;
        private ComboBox cbLang2;
        private TextBox tbTranslation2;
        private CheckBox cbAutoshow;
        private Button bOK;
        private Button bCancel;

        public TranslationComponent result;

        public TranslationForm()
        {
            InitializeComponent();
            InitializeForm(panel);
            foreach (ComboBox cb in new ComboBox[] { cbLang1, cbLang2 })
            {
                cb.Items.Add("(any language)");
                for (int lang = Language.English; lang <= Language.Lithuanian; lang++)
                    cb.Items.Add(Language.ToString(lang));
                cb.SelectedIndex = 0;
            }
        }

        public void init(TranslationComponent comp, IComponentHost host)
        {
            this.result = comp;
            cbAutoshow.Checked = comp.autoshow;
            if (comp.content != null) tbSentence.Text = comp.content.InnerXml;
            int n = 0;
            // Only the first two entries, in the collection's enumeration order, reach the two
            // slots. Any further entries are lost when OK rebuilds the collection.
            foreach (KeyValuePair<int, XmlNode> tr in comp.translations)
            {
                if (n == 0) { cbLang1.SelectedIndex = tr.Key + 1; tbTranslation1.Text = tr.Value.InnerXml; }
                else if (n == 1) { cbLang2.SelectedIndex = tr.Key + 1; tbTranslation2.Text = tr.Value.InnerXml; }
                n++;
            }
        }

        /// <summary>
        /// The content selected in the page becomes the sentence.
        /// </summary>
        public void setContent(string text)
        {
            if (!String.IsNullOrEmpty(text)) tbSentence.Text = text;
        }

        /// <summary>
        /// The text as XML content; text that is not well-formed XML is kept as plain text.
        /// </summary>
        private static XmlNode toContent(string text)
        {
            XmlDocumentFragment fragment = new XmlDocument().CreateDocumentFragment();
            // Text that does not parse, such as "a < b", is set as inner text instead. It is then
            // stored escaped rather than rejected.
            try { fragment.InnerXml = text; }
            catch (XmlException) { fragment.InnerText = text; }
            return fragment;
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            result.autoshow = cbAutoshow.Checked;
            result.content = tbSentence.Text.Length > 0 ? toContent(tbSentence.Text) : null;
            // The collection is rebuilt from the two slots, and an empty text drops its slot. A
            // second slot with the same language as the first is discarded. For example, if both
            // are left on (any language), only the first translation is kept.
            result.translations.Clear();
            if (tbTranslation1.Text.Length > 0)
                result.translations[cbLang1.SelectedIndex - 1] = toContent(tbTranslation1.Text);
            if (tbTranslation2.Text.Length > 0 && !result.translations.ContainsKey(cbLang2.SelectedIndex - 1))
                result.translations[cbLang2.SelectedIndex - 1] = toContent(tbTranslation2.Text);
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.panel = new Panel();
            this.labelSentence = new Label();
            this.tbSentence = new TextBox();
            this.labelTranslation1 = new Label();
            this.cbLang1 = new ComboBox();
            this.tbTranslation1 = new TextBox();
            this.labelTranslation2 = new Label();
            this.cbLang2 = new ComboBox();
            this.tbTranslation2 = new TextBox();
            this.cbAutoshow = new CheckBox();
            this.bOK = new Button();
            this.bCancel = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // labelSentence
            this.labelSentence.Location = new System.Drawing.Point(12, 12);
            this.labelSentence.Size = new System.Drawing.Size(396, 17);
            this.labelSentence.Name = "labelSentence";
            this.labelSentence.Text = "Sentence:";
            this.panel.Controls.Add(this.labelSentence);
            // tbSentence
            this.tbSentence.Location = new System.Drawing.Point(12, 31);
            this.tbSentence.Size = new System.Drawing.Size(396, 50);
            this.tbSentence.Name = "tbSentence";
            this.tbSentence.Multiline = true;
            this.tbSentence.ScrollBars = ScrollBars.Vertical;
            this.panel.Controls.Add(this.tbSentence);
            // labelTranslation1
            this.labelTranslation1.Location = new System.Drawing.Point(12, 91);
            this.labelTranslation1.Size = new System.Drawing.Size(100, 17);
            this.labelTranslation1.Name = "labelTranslation1";
            this.labelTranslation1.Text = "Translation:";
            this.panel.Controls.Add(this.labelTranslation1);
            // cbLang1
            this.cbLang1.Location = new System.Drawing.Point(258, 88);
            this.cbLang1.Size = new System.Drawing.Size(150, 21);
            this.cbLang1.Name = "cbLang1";
            this.cbLang1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.panel.Controls.Add(this.cbLang1);
            // tbTranslation1
            this.tbTranslation1.Location = new System.Drawing.Point(12, 114);
            this.tbTranslation1.Size = new System.Drawing.Size(396, 40);
            this.tbTranslation1.Name = "tbTranslation1";
            this.tbTranslation1.Multiline = true;
            this.panel.Controls.Add(this.tbTranslation1);
            // labelTranslation2
            this.labelTranslation2.Location = new System.Drawing.Point(12, 164);
            this.labelTranslation2.Size = new System.Drawing.Size(100, 17);
            this.labelTranslation2.Name = "labelTranslation2";
            this.labelTranslation2.Text = "Translation:";
            this.panel.Controls.Add(this.labelTranslation2);
            // cbLang2
            this.cbLang2.Location = new System.Drawing.Point(258, 161);
            this.cbLang2.Size = new System.Drawing.Size(150, 21);
            this.cbLang2.Name = "cbLang2";
            this.cbLang2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.panel.Controls.Add(this.cbLang2);
            // tbTranslation2
            this.tbTranslation2.Location = new System.Drawing.Point(12, 187);
            this.tbTranslation2.Size = new System.Drawing.Size(396, 40);
            this.tbTranslation2.Name = "tbTranslation2";
            this.tbTranslation2.Multiline = true;
            this.panel.Controls.Add(this.tbTranslation2);
            // cbAutoshow
            this.cbAutoshow.Location = new System.Drawing.Point(12, 236);
            this.cbAutoshow.Size = new System.Drawing.Size(250, 20);
            this.cbAutoshow.Name = "cbAutoshow";
            this.cbAutoshow.Text = "Show the translation at once";
            this.panel.Controls.Add(this.cbAutoshow);
            // bOK
            this.bOK.Location = new System.Drawing.Point(220, 263);
            this.bOK.Size = new System.Drawing.Size(90, 25);
            this.bOK.Name = "bOK";
            this.bOK.Text = "OK";
            this.bOK.Click += new EventHandler(this.bOK_Click);
            this.panel.Controls.Add(this.bOK);
            // bCancel
            this.bCancel.Location = new System.Drawing.Point(318, 263);
            this.bCancel.Size = new System.Drawing.Size(90, 25);
            this.bCancel.Name = "bCancel";
            this.bCancel.Text = "Cancel";
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.panel.Controls.Add(this.bCancel);
            // panel
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Size = new System.Drawing.Size(420, 300);
            this.panel.Name = "panel";
            // TranslationForm
            this.AcceptButton = this.bOK;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(420, 300);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "TranslationForm";
            this.Text = "Translation";
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
