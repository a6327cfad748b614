/*
 * Edits one table row in place. init keeps the row in result and copies its values into the
 * controls, and OK writes the edited values straight back into that same object, so init must run
 * before the dialog is shown.
 */
using System;
using System.Windows.Forms;
using DORDANOR.visualize.components.table;

namespace DORDANOR.forms.components.table
{
    /// <summary>
    /// Edits one row of a table in place: align, vertical align, style and class.
    /// </summary>
    public class TableRowForm : CustomForm
    {
        private Panel panel;
        private Label labelHAlign;
        private ComboBox hAlign;
        private Label labelVAlign;
        private ComboBox vAlign;
        private Label labelStyle;
        private TextBox tbStyle;
        private Label labelClass;
        private TextBox tbClass;
        private Button bOK;
        private Button bCancel;

        public TableRowComponent result;

        public TableRowForm()
        {
            InitializeComponent();
            InitializeForm(panel);
            hAlign.Items.AddRange(new object[] { "(none)", "left", "center", "right" });
            vAlign.Items.AddRange(new object[] { "(none)", "top", "middle", "bottom" });
        }

        public void init(TableRowComponent comp)
        {
            this.result = comp;
            // IndexOf gives -1 for a value that is not in the list, including a null align mapped
            // to the empty string, and Math.Max turns that into 0, the "(none)" entry.
            hAlign.SelectedIndex = Math.Max(0, hAlign.Items.IndexOf(comp.align ?? String.Empty));
            vAlign.SelectedIndex = Math.Max(0, vAlign.Items.IndexOf(comp.valign ?? String.Empty));
            tbStyle.Text = comp.style ?? String.Empty;
            tbClass.Text = comp.className ?? String.Empty;
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            // Index 0, "(none)", clears the attribute to null instead of storing its text.
            result.align = hAlign.SelectedIndex > 0 ? hAlign.SelectedItem.ToString() : null;
            result.valign = vAlign.SelectedIndex > 0 ? vAlign.SelectedItem.ToString() : null;
            // Empty or whitespace-only text becomes null; line feeds are removed from the style.
            result.style = tbStyle.Text.Trim().Length > 0 ? tbStyle.Text.Trim().Replace("\n", "") : null;
            result.className = tbClass.Text.Trim().Length > 0 ? tbClass.Text.Trim() : null;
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
            this.labelClass = new Label();
            this.tbClass = new TextBox();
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
            // labelClass
            this.labelClass.Location = new System.Drawing.Point(12, 99);
            this.labelClass.Size = new System.Drawing.Size(120, 17);
            this.labelClass.Name = "labelClass";
            this.labelClass.Text = "Class:";
            this.panel.Controls.Add(this.labelClass);
            // tbClass
            this.tbClass.Location = new System.Drawing.Point(135, 96);
            this.tbClass.Size = new System.Drawing.Size(233, 20);
            this.tbClass.Name = "tbClass";
            this.panel.Controls.Add(this.tbClass);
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
            // TableRowForm
            this.AcceptButton = this.bOK;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(380, 170);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "TableRowForm";
            this.Text = "Table row";
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
