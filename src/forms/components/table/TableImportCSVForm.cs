/*
 * Turns a delimited text file into a grid of table cells that the caller reads from the public
 * fields after the dialog returns OK. The browse button fills the read-only path box. OK parses
 * the file with the chosen separator and stores the cells row after row, cols per row, so cell (r,
 * c) sits at index r * cols + c.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DORDANOR.visualize.components.table;

namespace DORDANOR.forms.components.table
{
    /// <summary>
    /// Builds the cells of a table from a CSV file.
    /// </summary>
    public class TableImportCSVForm : CustomForm
    {
        private Panel panel;
        private Label labelFile;
        private TextBox chosenFile;
        private Button bChoose;
        private Label labelSeparator;
        private ComboBox separator;
        private Button bOK;
        private Button bCancel;

        public int cols;
        public int rows;
        public List<TableCellComponent> cells;
        public List<TableRowComponent> rowList;

        public TableImportCSVForm()
        {
            InitializeComponent();
            InitializeForm(panel);
            separator.Items.AddRange(new object[] { ";", ",", "Tab" });
            separator.SelectedIndex = 0;
        }

        private void bChoose_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "CSV (*.csv;*.txt)|*.csv;*.txt|*.*|*.*";
                if (dlg.ShowDialog(this) == DialogResult.OK) chosenFile.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// One row a line and one cell a field; shorter rows are filled with empty cells.
        /// </summary>
        private void bOK_Click(object sender, EventArgs e)
        {
            if (!File.Exists(chosenFile.Text)) return;
            // Index 2 is the "Tab" item, whose first character would be 'T', so it is mapped to a
            // tab character; the other items are single characters.
            char sep = separator.SelectedIndex == 2 ? '\t' : separator.SelectedItem.ToString()[0];
            List<string[]> lines = new List<string[]>();
            foreach (string line in File.ReadAllLines(chosenFile.Text))
                if (line.Trim().Length > 0) lines.Add(line.Split(sep));
            if (lines.Count == 0) return;
            rows = lines.Count;
            cols = 0;
            // The widest line sets the column count: lines of 3, 5 and 4 fields give cols = 5, and
            // the shorter rows get empty cells in their last columns.
            foreach (string[] fields in lines) cols = Math.Max(cols, fields.Length);
            cells = new List<TableCellComponent>();
            rowList = new List<TableRowComponent>();
            XmlDocument doc = new XmlDocument();
            foreach (string[] fields in lines)
            {
                rowList.Add(new TableRowComponent());
                for (int c = 0; c < cols; c++)
                {
                    TableCellComponent cell = new TableCellComponent();
                    XmlDocumentFragment content = doc.CreateDocumentFragment();
                    // Spaces are trimmed first and then any quote marks at either end, so '
                    // "Paris" ' becomes Paris; InnerText stores it as text rather than markup.
                    content.InnerText = c < fields.Length ? fields[c].Trim().Trim('"') : String.Empty;
                    cell.content = content;
                    cells.Add(cell);
                }
            }
            // Closes the modal dialog; the early returns above leave it open with rows, cols and
            // both lists unchanged.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.panel = new Panel();
            this.labelFile = new Label();
            this.chosenFile = new TextBox();
            this.bChoose = new Button();
            this.labelSeparator = new Label();
            this.separator = new ComboBox();
            this.bOK = new Button();
            this.bCancel = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // labelFile
            this.labelFile.Location = new System.Drawing.Point(12, 15);
            this.labelFile.Size = new System.Drawing.Size(60, 17);
            this.labelFile.Name = "labelFile";
            this.labelFile.Text = "File:";
            this.panel.Controls.Add(this.labelFile);
            // chosenFile
            this.chosenFile.Location = new System.Drawing.Point(75, 12);
            this.chosenFile.Size = new System.Drawing.Size(220, 20);
            this.chosenFile.Name = "chosenFile";
            this.chosenFile.ReadOnly = true;
            this.panel.Controls.Add(this.chosenFile);
            // bChoose
            this.bChoose.Location = new System.Drawing.Point(302, 10);
            this.bChoose.Size = new System.Drawing.Size(86, 25);
            this.bChoose.Name = "bChoose";
            this.bChoose.Text = "Browse...";
            this.bChoose.Click += new EventHandler(this.bChoose_Click);
            this.panel.Controls.Add(this.bChoose);
            // labelSeparator
            this.labelSeparator.Location = new System.Drawing.Point(12, 45);
            this.labelSeparator.Size = new System.Drawing.Size(80, 17);
            this.labelSeparator.Name = "labelSeparator";
            this.labelSeparator.Text = "Separator:";
            this.panel.Controls.Add(this.labelSeparator);
            // separator
            this.separator.Location = new System.Drawing.Point(95, 42);
            this.separator.Size = new System.Drawing.Size(80, 21);
            this.separator.Name = "separator";
            this.separator.DropDownStyle = ComboBoxStyle.DropDownList;
            this.panel.Controls.Add(this.separator);
            // bOK
            this.bOK.Location = new System.Drawing.Point(200, 103);
            this.bOK.Size = new System.Drawing.Size(90, 25);
            this.bOK.Name = "bOK";
            this.bOK.Text = "OK";
            this.bOK.Click += new EventHandler(this.bOK_Click);
            this.panel.Controls.Add(this.bOK);
            // bCancel
            this.bCancel.Location = new System.Drawing.Point(298, 103);
            this.bCancel.Size = new System.Drawing.Size(90, 25);
            this.bCancel.Name = "bCancel";
            this.bCancel.Text = "Cancel";
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.panel.Controls.Add(this.bCancel);
            // panel
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Size = new System.Drawing.Size(400, 140);
            this.panel.Name = "panel";
            // TableImportCSVForm
            this.AcceptButton = this.bOK;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(400, 140);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "TableImportCSVForm";
            this.Text = "Import CSV";
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
