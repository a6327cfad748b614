/*
 * A dialog that edits the attributes of a TableCellComponent. init loads them into the controls
 * and offers the template family's style classes in a list. OK writes them back, turning each
 * blank field or "(none)" choice into null. setContent gives the cell its content from text
 * selected in the page, parsed as XML markup when possible. The constructor fills the two align
 * lists, which init relies on when it looks up the stored values.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using DORDANOR.data.template;
using DORDANOR.visualize.components.framework;
using DORDANOR.visualize.components.table;

namespace DORDANOR.forms.components.table
{
    /// <summary>
    /// Edits one cell of a table in place: align, vertical align, width (percent), style and class.
    /// </summary>
    public class TableCellForm : CustomForm, DORDANOR.forms.components.interfaces.IComponentForm<TableCellComponent>
    {
        private Panel panel;
        private Label labelHAlign;
        private ComboBox hAlign;
        private Label labelVAlign;
        private ComboBox vAlign;
        private Label labelStyle;
        private TextBox tbStyle;
        private Label labelWidth;
        private NumericUpDown numWidth;
        private Label labelClass;
        private ComboBox className;
        private Button bOK;
        private Button bCancel;

        public TableCellComponent result;

        public TableCellForm()
        {
            InitializeComponent();
            InitializeForm(panel);
            hAlign.Items.AddRange(new object[] { "(none)", "left", "center", "right" });
            vAlign.Items.AddRange(new object[] { "(none)", "top", "middle", "bottom" });
        }

        public void init(TableCellComponent comp, IComponentHost host)
        {
            this.result = comp;
            // IndexOf gives -1 for a value not in the list, including an empty one, and Math.Max
            // turns that into index 0, "(none)".
            hAlign.SelectedIndex = Math.Max(0, hAlign.Items.IndexOf(comp.align ?? String.Empty));
            vAlign.SelectedIndex = Math.Max(0, vAlign.Items.IndexOf(comp.valign ?? String.Empty));
            tbStyle.Text = comp.style ?? String.Empty;
            // A negative stored width is shown as 0.
            numWidth.Value = Math.Max((short)0, comp.width);
            TemplateStyles styles = host.tmpl.family.getStyles();
            // The class names are loaded only while the list is still empty, so later opens reuse
            // the loaded list.
            if (styles.classList.Count == 0)
                styles.loadNames();
            className.Items.Add("(none)");
            className.SelectedIndex = 0;
            foreach (string style in styles.classList)
            {
                int i = className.Items.Add(style);
                // Entries are compared by the class name that getClassName extracts from each
                // entry, not by the entry text. With no match, "(none)" stays selected.
                if (TemplateStyles.getClassName(style) == comp.className) className.SelectedIndex = i;
            }
        }

        /// <summary>
        /// The content selected in the page becomes the content of the new cell.
        /// </summary>
        public void setContent(string text)
        {
            if (String.IsNullOrEmpty(text)) return;
            XmlDocumentFragment fragment = new XmlDocument().CreateDocumentFragment();
            // Text that is not well-formed XML is stored as plain text instead. For example, "a <
            // b" becomes escaped text rather than raising an error.
            try { fragment.InnerXml = text; }
            catch (XmlException) { fragment.InnerText = text; }
            result.content = fragment;
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            result.align = hAlign.SelectedIndex > 0 ? hAlign.SelectedItem.ToString() : null;
            result.valign = vAlign.SelectedIndex > 0 ? vAlign.SelectedItem.ToString() : null;
            // The style is trimmed and its line feeds removed; blank text is stored as null.
            result.style = tbStyle.Text.Trim().Length > 0 ? tbStyle.Text.Trim().Replace("\n", "") : null;
            // numWidth is limited to 0..100, so the conversion to short cannot overflow.
            result.width = decimal.ToInt16(numWidth.Value);
            result.className = className.SelectedIndex > 0 ? TemplateStyles.getClassName(className.SelectedItem.ToString()) : null;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.panel = new Panel();
            this.labelHAlign = new Label();
            this.hAlign = new ComboBox();
            this.labelVAlign = new Label();
            this.vAlign = new ComboBox();
            this.labelStyle = new Label();
            this.tbStyle = new TextBox();
            this.labelWidth = new Label();
            this.numWidth = new NumericUpDown();
            this.labelClass = new Label();
            this.className = new ComboBox();
            this.bOK = new Button();
            this.bCancel = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // labelHAlign
            this.labelHAlign.Location = new System.Drawing.Point(12, 15);
            this.labelHAlign.Size = new System.Drawing.Size(120, 17);
            this.labelHAlign.Name = "labelHAlign";
            this.labelHAlign.Text = "Horizontal align:";
            this.panel.Controls.Add(this.labelHAlign);
            // hAlign
            this.hAlign.Location = new System.Drawing.Point(135, 12);
            this.hAlign.Size = new System.Drawing.Size(150, 21);
            this.hAlign.Name = "hAlign";
            this.hAlign.DropDownStyle = ComboBoxStyle.DropDownList;
            this.panel.Controls.Add(this.hAlign);
            // labelVAlign
            this.labelVAlign.Location = new System.Drawing.Point(12, 43);
            this.labelVAlign.Size = new System.Drawing.Size(120, 17);
            this.labelVAlign.Name = "labelVAlign";
            this.labelVAlign.Text = "Vertical align:";
            this.panel.Controls.Add(this.labelVAlign);
            // vAlign
            this.vAlign.Location = new System.Drawing.Point(135, 40);
            this.vAlign.Size = new System.Drawing.Size(150, 21);
            this.vAlign.Name = "vAlign";
            this.vAlign.DropDownStyle = ComboBoxStyle.DropDownList;
            this.panel.Controls.Add(this.vAlign);
            // labelStyle
            this.labelStyle.Location = new System.Drawing.Point(12, 71);
            this.labelStyle.Size = new System.Drawing.Size(120, 17);
            this.labelStyle.Name = "labelStyle";
            this.labelStyle.Text = "Style:";
            this.panel.Controls.Add(this.labelStyle);
            // tbStyle
            this.tbStyle.Location = new System.Drawing.Point(135, 68);
            this.tbStyle.Size = new System.Drawing.Size(233, 20);
            this.tbStyle.Name = "tbStyle";
            this.panel.Controls.Add(this.tbStyle);
            // labelWidth
            this.labelWidth.Location = new System.Drawing.Point(12, 99);
            this.labelWidth.Size = new System.Drawing.Size(120, 17);
            this.labelWidth.Name = "labelWidth";
            this.labelWidth.Text = "Width (%):";
            this.panel.Controls.Add(this.labelWidth);
            // numWidth
            this.numWidth.Location = new System.Drawing.Point(135, 96);
            this.numWidth.Size = new System.Drawing.Size(70, 20);
            this.numWidth.Name = "numWidth";
            this.numWidth.Maximum = 100;
            this.panel.Controls.Add(this.numWidth);
            // labelClass
            this.labelClass.Location = new System.Drawing.Point(12, 127);
            this.labelClass.Size = new System.Drawing.Size(120, 17);
            this.labelClass.Name = "labelClass";
            this.labelClass.Text = "Class:";
            this.panel.Controls.Add(this.labelClass);
            // className
            this.className.Location = new System.Drawing.Point(135, 124);
            this.className.Size = new System.Drawing.Size(233, 21);
            this.className.Name = "className";
            this.className.DropDownStyle = ComboBoxStyle.DropDownList;
            this.panel.Controls.Add(this.className);
            // bOK
            this.bOK.Location = new System.Drawing.Point(180, 163);
            this.bOK.Size = new System.Drawing.Size(90, 25);
            this.bOK.Name = "bOK";
            this.bOK.Text = "OK";
            this.bOK.Click += new EventHandler(this.bOK_Click);
            this.panel.Controls.Add(this.bOK);
            // bCancel
            this.bCancel.Location = new System.Drawing.Point(278, 163);
            this.bCancel.Size = new System.Drawing.Size(90, 25);
            this.bCancel.Name = "bCancel";
            this.bCancel.Text = "Cancel";
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.panel.Controls.Add(this.bCancel);
            // panel
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Size = new System.Drawing.Size(380, 200);
            this.panel.Name = "panel";
            // TableCellForm
            this.AcceptButton = this.bOK;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(380, 200);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "TableCellForm";
            this.Text = "Table cell";
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
