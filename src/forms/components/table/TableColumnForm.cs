/*
 * Edits one column's width, horizontal and vertical alignment and style inside a caller-supplied
 * list of colgroup tags, changing that list in place. The constructor stores the column index and
 * list, then init pads the list so the index exists and copies the entry into the controls. The OK
 * handler writes the controls back into the same entry and drops empty entries from the end of the
 * list. Cancelling skips the write-back, but any padding added by init stays in the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORDANOR.visualize.components.table;

namespace DORDANOR.forms.components.table
{
    public class TableColumnForm : CustomForm
    {
        private IContainer components = null;
        private Label styleLabel;
        private Panel panel;
        private GroupBox groupBox1;
        private TextBox styleText;
        private ComboBox vAlign;
        private ComboBox hAlign;
        private Label vAlignLabel;
        private Label hAlignLabel;
        private Button bCancel;
        private Button bOK;
        /// <summary>
        /// Index into colgroups of the entry being edited; init guarantees it is in range before
        /// any read.
        /// </summary>
        private int column;
        private Label labelPercent;
        private NumericUpDown numWidth;
        private CheckBox cbWidth;
        private List<TableColgroupTag> colgroups;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableColumnForm));
            this.styleLabel = new System.Windows.Forms.Label();
            this.panel = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbWidth = new System.Windows.Forms.CheckBox();
            this.labelPercent = new System.Windows.Forms.Label();
            this.numWidth = new System.Windows.Forms.NumericUpDown();
            this.styleText = new System.Windows.Forms.TextBox();
            this.vAlign = new System.Windows.Forms.ComboBox();
            this.hAlign = new System.Windows.Forms.ComboBox();
            this.vAlignLabel = new System.Windows.Forms.Label();
            this.hAlignLabel = new System.Windows.Forms.Label();
            this.bCancel = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.panel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
            this.SuspendLayout();
            // 
            // styleLabel
            // 
            resources.ApplyResources(this.styleLabel, "styleLabel");
            this.styleLabel.Name = "styleLabel";
            // 
            // panel
            // 
            this.panel.Controls.Add(this.groupBox1);
            this.panel.Controls.Add(this.bCancel);
            this.panel.Controls.Add(this.bOK);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Name = "panel";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.cbWidth);
            this.groupBox1.Controls.Add(this.labelPercent);
            this.groupBox1.Controls.Add(this.numWidth);
            this.groupBox1.Controls.Add(this.styleLabel);
            this.groupBox1.Controls.Add(this.styleText);
            this.groupBox1.Controls.Add(this.vAlign);
            this.groupBox1.Controls.Add(this.hAlign);
            this.groupBox1.Controls.Add(this.vAlignLabel);
            this.groupBox1.Controls.Add(this.hAlignLabel);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // cbWidth
            // 
            resources.ApplyResources(this.cbWidth, "cbWidth");
            this.cbWidth.Name = "cbWidth";
            this.cbWidth.UseVisualStyleBackColor = true;
            this.cbWidth.CheckedChanged += new System.EventHandler(this.cbWidth_CheckedChanged);
            // 
            // labelPercent
            // 
            resources.ApplyResources(this.labelPercent, "labelPercent");
            this.labelPercent.Name = "labelPercent";
            // 
            // numWidth
            // 
            resources.ApplyResources(this.numWidth, "numWidth");
            this.numWidth.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numWidth.Name = "numWidth";
            this.numWidth.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // styleText
            // 
            resources.ApplyResources(this.styleText, "styleText");
            this.styleText.Name = "styleText";
            // 
            // vAlign
            // 
            this.vAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.vAlign.FormattingEnabled = true;
            this.vAlign.Items.AddRange(new object[] {
            resources.GetString("vAlign.Items"),
            resources.GetString("vAlign.Items1"),
            resources.GetString("vAlign.Items2"),
            resources.GetString("vAlign.Items3")});
            resources.ApplyResources(this.vAlign, "vAlign");
            this.vAlign.Name = "vAlign";
            // 
            // hAlign
            // 
            this.hAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.hAlign.FormattingEnabled = true;
            this.hAlign.Items.AddRange(new object[] {
            resources.GetString("hAlign.Items"),
            resources.GetString("hAlign.Items1"),
            resources.GetString("hAlign.Items2"),
            resources.GetString("hAlign.Items3")});
            resources.ApplyResources(this.hAlign, "hAlign");
            this.hAlign.Name = "hAlign";
            // 
            // vAlignLabel
            // 
            resources.ApplyResources(this.vAlignLabel, "vAlignLabel");
            this.vAlignLabel.Name = "vAlignLabel";
            // 
            // hAlignLabel
            // 
            resources.ApplyResources(this.hAlignLabel, "hAlignLabel");
            this.hAlignLabel.Name = "hAlignLabel";
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.bCancel, "bCancel");
            this.bCancel.Name = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // bOK
            // 
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.bOK, "bOK");
            this.bOK.Name = "bOK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // TableColumnForm
            // 
            this.AcceptButton = this.bOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TableColumnForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panel.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Fields must be assigned before init runs, because init reads and extends colgroups at
        /// the column index.
        /// </summary>
        public TableColumnForm(int column, List<TableColgroupTag> colgroups)
        {
            InitializeComponent();
            InitializeForm(panel);
           
            this.column = column;
            this.colgroups = colgroups;
            init();
        }

        private void init()
        {
            // Pads with blank tags so colgroups[column] exists; for column 3 and a list of one
            // entry, three tags are added.
            while (colgroups.Count <= column)
                colgroups.Add(new TableColgroupTag());


            TableColgroupTag colgroup = colgroups[column];
            if (colgroup == null)
                return;

            int width = 0;
            if (colgroup.width != string.Empty)
            {
                // Width is stored as text such as "25%"; the percent sign is removed and a failed
                // parse leaves 0. A value outside the spinner range, such as "3%" against the
                // minimum of 5, is also reset to 0, so the checkbox stays unchecked.
                int.TryParse(colgroup.width.Replace("%", string.Empty), out width);
                if (width >= numWidth.Minimum && width <= numWidth.Maximum)
                    numWidth.Value = width;
                else
                    width = 0;
            }
            // The checkbox is checked only for a usable width; its CheckedChanged handler then
            // enables the spinner.
            cbWidth.Checked = width > 0;
            // Index 0 in each combo means no value; any unmatched string, including an empty one,
            // selects it, and matching is case-sensitive.
            switch (colgroup.align)
            {
                case "left":
                    hAlign.SelectedIndex = 1;
                    break;
                case "center":
                    hAlign.SelectedIndex = 2;
                    break;
                case "right":
                    hAlign.SelectedIndex = 3;
                    break;
                default:
                    hAlign.SelectedIndex = 0;
                    break;
            }
            switch (colgroup.valign)
            {
                case "top":
                    vAlign.SelectedIndex = 1;
                    break;
                case "middle":
                    vAlign.SelectedIndex = 2;
                    break;
                case "bottom":
                    vAlign.SelectedIndex = 3;
                    break;
                default:
                    vAlign.SelectedIndex = 0;
                    break;
            }
            styleText.Text = colgroup.style.Trim();
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            TableColgroupTag colgroup = colgroups[column];
            if (colgroup == null)
                return;
            // Writes the spinner value with a percent sign, so 25 becomes "25%"; an unchecked box
            // clears the width.
            colgroup.width = cbWidth.Checked ? string.Format("{0}%", numWidth.Value) : string.Empty;
            switch (hAlign.SelectedIndex)
            {
                case 1:
                    colgroup.align = "left";
                    break;
                case 2:
                    colgroup.align = "center";
                    break;
                case 3:
                    colgroup.align = "right";
                    break;
                default:
                    colgroup.align = string.Empty;
                    break;
            }
            switch (vAlign.SelectedIndex)
            {
            	case 1:
                    colgroup.valign = "top";
                    break;
                case 2:
                    colgroup.valign = "middle";
                    break;
                case 3:
                    colgroup.valign = "bottom";
                    break;
                default:
                    colgroup.valign = string.Empty;
                    break;
            }
            colgroup.style = styleText.Text.Trim();
            // Removes empty entries from the end only, stopping at the first non-empty one and
            // never removing index 0; [A, empty, empty] becomes [A]. Empty entries between used
            // ones are kept, so later columns keep their indexes.
            int i = colgroups.Count - 1;
            while (i > 0)
            {
                if (!colgroups[i].IsEmpty())
                    break;
                colgroups.RemoveAt(i--);
            }
        }

        private void cbWidth_CheckedChanged(object sender, EventArgs e)
        {
            numWidth.Enabled = cbWidth.Checked;
        }
    }
}
