/*
 * Drives a modal dialog that edits a TableComponent: init copies the component's padding, spacing,
 * border, width, style and class into the controls and draws the design tab as a grid of buttons,
 * one per entry in result.cells. Hovering a cell button stores its index in activeCell, and the
 * context-menu handlers read that index to insert, delete, merge or split cells on result and then
 * redraw the grid. Row and column header buttons open their own dialogs. Grid edits act on result
 * at once, while the general settings are written back only in bOK_Click.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using mshtml;

using DORDANOR.data;
using DORDANOR.data.template;
using DORDANOR.visualize;
using DORDANOR.visualize.components.framework;
using DORDANOR.visualize.components.table;

namespace DORDANOR.forms.components.table
{
	/// <summary>
	/// Summary description for TableForm.
	/// </summary>
	public class TableForm : CustomForm, DORDANOR.forms.components.interfaces.IComponentForm<DORDANOR.visualize.components.table.TableComponent>
	{
		/// <summary>
		/// The component passed to init, held by reference; cell and row dialogs replace entries in
		/// its lists, and bOK_Click writes the general settings into it.
		/// </summary>
		public TableComponent result = null;
		/// <summary>
		/// Host given to init; its template supplies the class list, and it is passed on to every
		/// TableCellForm.
		/// </summary>
		IComponentHost iHost = null;

		private TabControl tabControl1;
		private TabPage tableDesign;
		private TabPage tabPage2;
		private Button bCancel;
		private Button bOK;
		private GroupBox groupBox1;
		private NumericUpDown cellPadding;
		private Label cPaddingLabel;
		private NumericUpDown cellSpacing;
		private Label cSpacingLabel;
		private Label widthLabel;
		private TextBox width;
		private NumericUpDown border;
		private Label borderLabel;
		private GroupBox groupBox2;
		private TextBox tableStyle;
		private ContextMenuStrip ctxCellMenu;
		private ToolStripMenuItem addColItem;
		private ToolStripMenuItem addRowItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem addLastColItem;
		private ToolStripMenuItem addLastRowItem;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem delRowItem;
		private ToolStripMenuItem splitCellItem;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripMenuItem delColItem;
		private ToolStripMenuItem mergeCellsVerticalItem;
		private ToolStripMenuItem mergeCellsHorizontalItem;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripMenuItem cellProperitiesItem;
		private ComboBox widthParam;
		private Button bImportCSV;
		private TabPage tabPage1;
		private GroupBox groupBox3;
		private Label hAlignLabel;
		private Label vAlignLabel;
		private ComboBox vAlignAllCells;
		private ComboBox hAlignAllCells;
		private TextBox allCellsStyle;
		private Label allCellsStyleLabel;
		private Button bAllApply;
		private ComboBox className;
		private Label classLabel;
		private Panel panel1;
		private ToolTip toolTip1;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// InitializeComponent must run first because it creates panel1, which is then handed to
		/// InitializeForm.
		/// </summary>
		public TableForm()
		{
			InitializeComponent();
			InitializeForm(panel1);
		}

		/// <summary>
		/// Does nothing when comp is null; otherwise host must be non-null, since its template is
		/// read below.
		/// </summary>
		public void init(TableComponent comp, IComponentHost host)
		{
			if (comp == null)
				return;

			SuspendLayout();

			this.iHost = host;
			this.result = comp;
			this.cellPadding.Value = result.cellPadding;
			this.cellSpacing.Value = result.cellSpacing;
			this.border.Value = result.border;
			
			// A width such as "50%" shows as "50" with unit index 1; "400" shows as-is with unit
			// index 0, the same index mapping that bOK_Click uses.
			if (result.width.Trim().EndsWith("%"))
			{
				this.width.Text = result.width.Substring(0, result.width.Length - 1);
				this.widthParam.SelectedIndex = 1;
			}
			else
			{
				this.width.Text = result.width;
				this.widthParam.SelectedIndex = 0;
			}
			this.tableStyle.Text = result.style;

			renderTableDesign();

			TemplateStyles styles = this.iHost.tmpl.family.getStyles();

			// Style names are loaded only when the list is still empty, so later dialogs reuse the
			// same list.
			if (styles.classList.Count == 0)
				styles.loadNames();

			// Stays null when no entry maps to the component's class, leaving the combo box with
			// no selection; if several entries map to it, the last one wins.
			string origClass = null;
			foreach (string style in styles.classList)
			{
				if (TemplateStyles.getClassName(style) == comp.className)
					origClass = style;

				this.className.Items.Add(style);
			}

			this.className.SelectedItem = origClass;

			ResumeLayout(true);
		}

		public void setContent(string text)
		{}

		#region other

		/// <summary>
		/// Index into result.cells of the cell button last hovered, or -1 for none; every handler
		/// that depends on it returns early on -1.
		/// </summary>
		private int activeCell = (-1);


		/// <summary>
		/// Only cell buttons have numeric Names, so header buttons named "row0" or "col0" fail
		/// TryParse and are skipped; each cell whose coordinate [0] equals the hovered row index is
		/// highlighted.
		/// </summary>
		private void rowLabelMouseHover(object sender, EventArgs e)
		{
			Control c = (Control)sender;
			int row = (int)c.Tag;
			int cellNumber;

			foreach (Control ctrl in this.tableDesign.Controls)
			{
				cellNumber = 0;
				if (ctrl is Button)
					if (Int32.TryParse(ctrl.Name, out cellNumber))
						if (this.result.GetCellCoordinates(cellNumber)[0] == row)
							ctrl.BackColor = SystemColors.ButtonHighlight;
			}
		}

		private void rowLabelMouseOut(object sender, EventArgs e)
		{
			Control c = (Control)sender;
			int row = (int)c.Tag;
			int cellNumber;

			foreach (Control ctrl in this.tableDesign.Controls)
			{
				cellNumber = 0;
				if (ctrl is Button)
					if (Int32.TryParse(ctrl.Name, out cellNumber))
						if (this.result.GetCellCoordinates(cellNumber)[0] == row)
							ctrl.BackColor = SystemColors.ButtonFace;
			}
		}

		/// <summary>
		/// On OK the row entry is replaced by the dialog's result; the grid is not redrawn.
		/// </summary>
		private void rowLabelMouseClick(object sender, MouseEventArgs e)
		{
			Control c = (Control)sender;
			int row = (int)c.Tag;

			TableRowComponent trc = this.result.rowList[row];
			TableRowForm frm = new TableRowForm();
			frm.init(trc);
			DialogResult dr = frm.ShowDialog(this);
			if (dr == DialogResult.OK)
			{
				this.result.rowList[row] = frm.result;
			}
		}



		/// <summary>
		/// Same scan as the row version, but it matches coordinate [1] against the column index
		/// held in Tag.
		/// </summary>
		private void colLabelMouseHover(object sender, EventArgs e)
		{
			Control c = (Control)sender;
			int col = (int)c.Tag;
				int cellNumber;

				foreach (Control ctrl in this.tableDesign.Controls)
				{
					cellNumber = 0;
					if (ctrl is Button)
						if (Int32.TryParse(ctrl.Name, out cellNumber))
						{
							if (this.result.GetCellCoordinates(cellNumber)[1] == col)
								ctrl.BackColor = SystemColors.ButtonHighlight;

							TableCellComponent cel = this.result.cells[(int)ctrl.Tag];
						}
				}
		}

		private void colLabelMouseOut(object sender, EventArgs e)
		{
			Control c = (Control)sender;
			int col = (int)c.Tag;
			int cellNumber;

			foreach (Control ctrl in this.tableDesign.Controls)
			{
				cellNumber = 0;
				if (ctrl is Button)
					if (Int32.TryParse(ctrl.Name, out cellNumber))
						if (this.result.GetCellCoordinates(cellNumber)[1] == col)
							ctrl.BackColor = SystemColors.ButtonFace;
			}
		}

		/// <summary>
		/// Opens the column dialog for the column index in Tag, passing the table's colGroups, and
		/// disposes it after it closes.
		/// </summary>
		private void colLabelMouseClick(object sender, MouseEventArgs e)
		{
			Control c = (Control)sender;
			int col = (int)c.Tag;
			using (TableColumnForm frm = new TableColumnForm(col, this.result.colGroups))
				frm.ShowDialog(this);
		}



		/// <summary>
		/// Wired to both MouseEnter and MouseHover. Besides highlighting, this is what sets
		/// activeCell for the context menu. The tooltip is built only once per button: content text
		/// is trimmed and cut to 250 characters plus "...", so a 300-character text shows its first
		/// 250. When the text is empty, no tooltip is set and the next hover tries again.
		/// </summary>
		private void cellLabelMouseHover(object sender, EventArgs e)
		{
			Control c = (Control)sender;
			c.BackColor = SystemColors.ButtonHighlight;
			activeCell = (int)c.Tag;
			
			// - turitu prisiminti, kuri mygtuka pasize peles rodykle 
			//   kuris bedant paspausta labele gali buti
			if (String.IsNullOrEmpty(toolTip1.GetToolTip(c)))
			{
				XmlNode xmlNode = result.cells[activeCell].content;
				if (xmlNode != null)
				{
					string s;
					if ((s = xmlNode.InnerText.Trim()).Length > 250)
						s = String.Format("{0}...", s.Substring(0, 250));
					if (s.Length > 0)
						toolTip1.SetToolTip(c, s);
				}
			}
		}

		private void cellLabelMouseOut(object sender, EventArgs e)
		{
			Control c = (Control)sender;
			c.BackColor = SystemColors.ButtonFace;
		}

		/// <summary>
		/// Any click clears activeCell, but only the left button opens the cell dialog; on OK the
		/// cell is replaced and the grid redrawn, because a changed span alters the layout.
		/// </summary>
		private void cellLabelMouseClick(object sender, MouseEventArgs e)
		{
			activeCell = -1;
			Control c = (Control)sender;
			int cellNumber = (int)c.Tag;

			if (e.Button == MouseButtons.Left)
			{
				TableCellComponent tbc = this.result.cells[cellNumber];
				using (TableCellForm frm = new TableCellForm())
				{
					frm.init(tbc, this.iHost);
					if (frm.ShowDialog(this) == DialogResult.OK)
					{
						this.result.cells[cellNumber] = frm.result;
						rebuildTableDesign();
					}
				}
			}
		}



		/// <summary>
		/// Inserts at the active cell's column index; the grid is redrawn even when that index is
		/// -1 and nothing was inserted.
		/// </summary>
		private void addColItem_Click(object sender, EventArgs e)
		{
			if (activeCell == -1)
				return;

			int col = result.GetCellCoordinates(activeCell)[1];
			if (col != -1)
			{
				result.InsertColumn(col);
			}

			rebuildTableDesign();
		}

		/// <summary>
		/// Needs no active cell: inserting at index cols places the new column after the last one.
		/// </summary>
		private void addLastColItem_Click(object sender, EventArgs e)
		{
			int col = result.cols;
			result.InsertColumn(col);
			rebuildTableDesign();
		}

		private void addRowItem_Click(object sender, EventArgs e)
		{
			if (activeCell == -1)
				return;

			int row = result.GetCellCoordinates(activeCell)[0];
			if (row != -1)
			{
				result.InsertRow(row);
			}

			rebuildTableDesign();
		}

		private void addLastRowItem_Click(object sender, EventArgs e)
		{
			int row = result.rows;
			result.InsertRow(row);
			rebuildTableDesign();
		}

		/// <summary>
		/// Only a cell with colspan or rowspan above 1 can be split; a plain 1x1 cell gets an error
		/// message.
		/// </summary>
		private void splitCellItem_Click(object sender, EventArgs e)
		{
			if (activeCell == -1)
				return;

			// - neleidziam suskaldyti ne merged celiu
			if (result.cells[activeCell].colspan == 1 &&
				result.cells[activeCell].rowspan == 1)
			{
				Txt.MessageError(Txt.get("component.error.table-no-span"));
				return;
			}

			result.SplitCell(activeCell);
			rebuildTableDesign();
		}

		/// <summary>
		/// The neighbour to the right starts at column col + colspan. Example: an active cell at
		/// row 1, col 0 with colspan 2 in a 4-column table takes cellArray[1,2]; in a 2-column
		/// table, 0 + 2 &gt;= 2 and the last-cell error is shown. The neighbour must have the same
		/// rowspan and start in the same row, which rules out a cell spanning down from a row
		/// above. MergeCell is given false here and true in the vertical version.
		/// </summary>
		private void mergeCellsHorizontalItem_Click(object sender, EventArgs e)
		{
			if (activeCell == -1)
				return;
			
			if ((Txt.MessageRequest_No(Txt.get("component.message.table-merge-h"))) ==
				DialogResult.Yes)
			{
				int[] coords = result.GetCellCoordinates(activeCell, false);
				int index = -1;
				int col, row;

				row = coords[0];
				col = coords[1];

				// patikrinam, ar mygtukas yra paskutiniame stulpelyje
				if (col + result.cells[activeCell].colspan >= result.cols)
				{
					Txt.MessageError(Txt.get("component.error.table-last-cell"));
					return;
				}
				index = result.cellArray[row, col + result.cells[activeCell].colspan];

				if (result.cells[activeCell].rowspan != result.cells[index].rowspan)
				{
					Txt.MessageError(Txt.get("component.error.table-rowspan-differs"));
					return;
				}

				coords = result.GetCellCoordinates(index, false);
				if (coords[0] != row)
				{
					Txt.MessageError(Txt.get("component.error.table-wrong-coords"));
					return;
				}

				result.MergeCell(activeCell, false);

				rebuildTableDesign();
			}
		}

		/// <summary>
		/// Mirrors the horizontal merge: the neighbour is cellArray[row + rowspan, col], and it
		/// must match colspan and start in the same column.
		/// </summary>
		private void mergeCellsVerticalItem_Click(object sender, EventArgs e)
		{
			if (activeCell == -1)
				return;

			if ((Txt.MessageRequest_No(Txt.get("component.message.table-merge-v"))) ==
				DialogResult.Yes)
			{
				int[] coords = result.GetCellCoordinates(activeCell, false);
				int index = -1;
				int col, row;

				row = coords[0];
				col = coords[1];

				// patikrinam, ar mygtukas yra paskutineje eiluteje
				if (row + result.cells[activeCell].rowspan >= result.rows)
				{
					Txt.MessageError(Txt.get("component.error.table-last-cell"));
					return;
				}
				index = result.cellArray[row + result.cells[activeCell].rowspan, col];

				if (result.cells[activeCell].colspan != result.cells[index].colspan)
				{
					Txt.MessageError(Txt.get("component.error.table-colspan-differs"));
					return;
				}

				coords = result.GetCellCoordinates(index, false);
				if (coords[1] != col)
				{
					Txt.MessageError(Txt.get("component.error.table-wrong-coords"));
					return;
				}

				result.MergeCell(activeCell, true);

				rebuildTableDesign();
			}
		}

		/// <summary>
		/// DeleteRow receives the cell index, not a row index, and the grid is redrawn only when it
		/// returns true.
		/// </summary>
		private void delRowItem_Click(object sender, EventArgs e)
		{
			if (activeCell == -1)
				return;

			if ((Txt.MessageRequest_No(Txt.get("component.message.table-delete-row"))) ==
				DialogResult.No)
			{
				return;
			}
			if (result.DeleteRow(activeCell))
				rebuildTableDesign();
		}

		private void delColItem_Click(object sender, EventArgs e)
		{
			if (activeCell == -1)
				return;

			if ((Txt.MessageRequest_No(Txt.get("component.message.table-delete-column"))) ==
				DialogResult.No)
			{
				return;
			}
			if (result.DeleteColumn(activeCell))
				rebuildTableDesign();
		}



		/// <summary>
		/// Does the same as a left click on the cell button, reached through the context menu.
		/// </summary>
		private void cellProperitiesItem_Click(object sender, EventArgs e)
		{
			if (activeCell == -1)
				return;

			// - kadangi cia einama tik per celiu klikus o ne su 
			//   dviem(celes po x ir y) mes cia tik pasiimame activeCell
			//   ir visus susijusius su tuo reikalus zinome jau is to kodo,
			//   kuris naudojamas cellLabelMouseClick
			TableCellComponent cc = result.cells[activeCell];

			TableCellForm frm = new TableCellForm();
			frm.init(cc, this.iHost);

			DialogResult dr = frm.ShowDialog(this);

			if (dr == DialogResult.OK)
			{
				result.cells[activeCell] = frm.result;
				rebuildTableDesign();
			}
		}



		/// <summary>
		/// Width gets "%" appended when unit index 1 is chosen, and newlines are removed from the
		/// style. The class name changes only when an entry is selected, so with no selection the
		/// previous value stays. Setting DialogResult closes the modal dialog.
		/// </summary>
		private void bOK_Click(object sender, EventArgs e)
		{
			result.cellPadding = (int)cellPadding.Value;
			result.cellSpacing = (int)cellSpacing.Value;
			result.border = (int)border.Value;
			result.width = width.Text.Trim();
			if (widthParam.SelectedIndex == 1)
				result.width += "%";
			result.style = tableStyle.Text.Trim().Replace("\n", "");
			
			if (this.className.SelectedIndex >= 0)
				result.className = TemplateStyles.getClassName(
					this.className.SelectedItem.ToString());

			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// All four of cols, rows, cells and rowList are replaced together, and GetTableArray(true)
		/// runs before the grid is redrawn from the imported data.
		/// </summary>
		private void bImportCSV_Click(object sender, EventArgs e)
		{
			TableImportCSVForm frm = new TableImportCSVForm();
			DialogResult dr = frm.ShowDialog(this);

			if (dr == DialogResult.OK)
			{
				this.result.cols = frm.cols;
				this.result.rows = frm.rows;
				this.result.cells = frm.cells;
				this.result.rowList = frm.rowList;

				this.result.GetTableArray(true);
				rebuildTableDesign();
			}
		}

		/// <summary>
		/// Alignment index -1 leaves a cell's value untouched and index 0 clears it to null. The
		/// style box is applied to every cell even when empty, with newlines turned into spaces.
		/// </summary>
		private void bAllApply_Click(object sender, EventArgs e)
		{
			if ((Txt.MessageRequest_No(Txt.get("component.message.table-apply-all"))) ==
				DialogResult.No)
			{
				return;
			}

			foreach (TableCellComponent cell in this.result.cells)
			{
				if (this.hAlignAllCells.SelectedIndex != -1)
				{
					switch (this.hAlignAllCells.SelectedIndex)
					{
						case 0: cell.align = null; break;
						case 1: cell.align = "left"; break;
						case 2: cell.align = "center"; break;
						case 3: cell.align = "right"; break;
					}
				}
				if (this.vAlignAllCells.SelectedIndex != -1)
				{
					switch (this.vAlignAllCells.SelectedIndex)
					{
						case 0: cell.valign = null; break;
						case 1: cell.valign = "top"; break;
						case 2: cell.valign = "middle"; break;
						case 3: cell.valign = "bottom"; break;
					}
				}

				cell.style = this.allCellsStyle.Text.Trim().Replace('\n', ' ');
			}

			Txt.MessageInfo(String.Format(
				Txt.get("component.message.table-applied"),
				this.result.cells.Count));
		}

		#endregion


		#region renderers

		/// <summary>
		/// Returns on zero rows or columns, which also avoids dividing by zero. The 30 pixels
		/// reserved on each axis hold the header buttons. Example: a 630-pixel-wide tab with 4
		/// columns gives wide = 150.
		/// </summary>
		private void renderTableDesign()
		{
			if (result.cols == 0 ||
				result.rows == 0)
				return;


			// - susimastome pozicijas from grid
			// - nepamirjkim, kad pirma grid dali (skirta stulpeliams) reikia
			//   apskaiciuoti cia(zinoma, galima saugoti ir tam skirti
			//   savaranki lauka)
			int wide = (tableDesign.Width - 30) / result.cols;
			int high = (tableDesign.Height - 30) / result.rows;

			int[] coords = new int[2];

			// 1) cells
			Button b;
			// The counter follows list order, so each button's Name and Tag equal the cell's index
			// in result.cells; the hover and click handlers rely on this.
			int i = 0;
			foreach (TableCellComponent cell in result.cells)
			{
				coords = result.GetCellCoordinates(i, false);

				b = new Button();
				b.Name = i.ToString();
				b.Tag = i;
				b.Size = new Size(wide * cell.colspan, high * cell.rowspan);
				b.Text = b.Name;
				b.BackColor = SystemColors.ButtonFace;
				b.TextAlign = ContentAlignment.MiddleCenter;
				// Cell at row r, column c is placed at (c*wide + 25, r*high + 25) and sized by its
				// spans, so a colspan of 2 covers two column widths.
				b.Location = new Point(
					coords[1] * wide + 25,	// 25 cause of the titles
					coords[0] * high + 25);	//  --"--

				b.MouseEnter += new EventHandler(cellLabelMouseHover);
				b.MouseHover += new EventHandler(cellLabelMouseHover);
				b.MouseLeave += new EventHandler(cellLabelMouseOut);
				b.MouseClick += new MouseEventHandler(cellLabelMouseClick);

				b.ContextMenuStrip = ctxCellMenu;

				tableDesign.Controls.Add(b);
				i++;
			}


			// 2) rows
			for (i = 0; i < result.rowList.Count; i++)
			{
				b = new Button();
				b.Name = "row" + i.ToString();
				b.Tag = i;
				b.Size = new Size(20, 30);
				b.Text = "˃";
				b.TextAlign = ContentAlignment.MiddleCenter;
				// With high = 100, row 0's 30-pixel button starts at y = 60, so its centre at 75
				// lines up with the centre of a cell that starts at 25; the column buttons use the
				// same arithmetic on x.
				b.Location = new Point(
					2,
					i * high + high / 2 + 10);

				b.MouseEnter += new EventHandler(rowLabelMouseHover);
				b.MouseHover += new EventHandler(rowLabelMouseHover);
				b.MouseLeave += new EventHandler(rowLabelMouseOut);
				b.MouseClick += new MouseEventHandler(rowLabelMouseClick);

				tableDesign.Controls.Add(b);
			}



			// 3) cols
			for (i = 0; i < result.cols; i++)
			{
				b = new Button();
				b.Name = "col" + i.ToString();
				b.Tag = i;
				b.Size = new Size(30, 20);
				b.Text = "˅";
				b.TextAlign = ContentAlignment.MiddleCenter;
				b.Location = new Point(
					i * wide + wide / 2 + 10,
					2);

				b.MouseEnter += new EventHandler(colLabelMouseHover);
				b.MouseHover += new EventHandler(colLabelMouseHover);
				b.MouseLeave += new EventHandler(colLabelMouseOut);
				b.MouseClick += new MouseEventHandler(colLabelMouseClick);

				tableDesign.Controls.Add(b);
			}
		}

		/// <summary>
		/// Removes every button, cell and header alike, before drawing again, so stale indices
		/// never stay on screen.
		/// </summary>
		private void rebuildTableDesign()
		{
			tableDesign.Controls.Clear();
			renderTableDesign();
		}
		#endregion

		/// <summary>
		/// components owns the context menu and the tooltip created with it in InitializeComponent.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableForm));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tableDesign = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.tableStyle = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.className = new System.Windows.Forms.ComboBox();
			this.classLabel = new System.Windows.Forms.Label();
			this.widthParam = new System.Windows.Forms.ComboBox();
			this.border = new System.Windows.Forms.NumericUpDown();
			this.borderLabel = new System.Windows.Forms.Label();
			this.width = new System.Windows.Forms.TextBox();
			this.widthLabel = new System.Windows.Forms.Label();
			this.cellSpacing = new System.Windows.Forms.NumericUpDown();
			this.cSpacingLabel = new System.Windows.Forms.Label();
			this.cellPadding = new System.Windows.Forms.NumericUpDown();
			this.cPaddingLabel = new System.Windows.Forms.Label();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.bAllApply = new System.Windows.Forms.Button();
			this.vAlignAllCells = new System.Windows.Forms.ComboBox();
			this.hAlignAllCells = new System.Windows.Forms.ComboBox();
			this.allCellsStyle = new System.Windows.Forms.TextBox();
			this.allCellsStyleLabel = new System.Windows.Forms.Label();
			this.hAlignLabel = new System.Windows.Forms.Label();
			this.vAlignLabel = new System.Windows.Forms.Label();
			this.bCancel = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.ctxCellMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addColItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addRowItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.addLastColItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addLastRowItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.splitCellItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mergeCellsHorizontalItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mergeCellsVerticalItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.delColItem = new System.Windows.Forms.ToolStripMenuItem();
			this.delRowItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.cellProperitiesItem = new System.Windows.Forms.ToolStripMenuItem();
			this.bImportCSV = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.tabControl1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.border)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cellSpacing)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cellPadding)).BeginInit();
			this.tabPage1.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.ctxCellMenu.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tableDesign);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage1);
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			// 
			// tableDesign
			// 
			resources.ApplyResources(this.tableDesign, "tableDesign");
			this.tableDesign.Name = "tableDesign";
			this.tableDesign.UseVisualStyleBackColor = true;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.groupBox2);
			this.tabPage2.Controls.Add(this.groupBox1);
			resources.ApplyResources(this.tabPage2, "tabPage2");
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.tableStyle);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// tableStyle
			// 
			resources.ApplyResources(this.tableStyle, "tableStyle");
			this.tableStyle.Name = "tableStyle";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.className);
			this.groupBox1.Controls.Add(this.classLabel);
			this.groupBox1.Controls.Add(this.widthParam);
			this.groupBox1.Controls.Add(this.border);
			this.groupBox1.Controls.Add(this.borderLabel);
			this.groupBox1.Controls.Add(this.width);
			this.groupBox1.Controls.Add(this.widthLabel);
			this.groupBox1.Controls.Add(this.cellSpacing);
			this.groupBox1.Controls.Add(this.cSpacingLabel);
			this.groupBox1.Controls.Add(this.cellPadding);
			this.groupBox1.Controls.Add(this.cPaddingLabel);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// className
			// 
			this.className.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.className.FormattingEnabled = true;
			resources.ApplyResources(this.className, "className");
			this.className.Name = "className";
			// 
			// classLabel
			// 
			resources.ApplyResources(this.classLabel, "classLabel");
			this.classLabel.Name = "classLabel";
			// 
			// widthParam
			// 
			this.widthParam.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.widthParam.FormattingEnabled = true;
			this.widthParam.Items.AddRange(new object[] {
            resources.GetString("widthParam.Items"),
            resources.GetString("widthParam.Items1")});
			resources.ApplyResources(this.widthParam, "widthParam");
			this.widthParam.Name = "widthParam";
			// 
			// border
			// 
			resources.ApplyResources(this.border, "border");
			this.border.Name = "border";
			// 
			// borderLabel
			// 
			resources.ApplyResources(this.borderLabel, "borderLabel");
			this.borderLabel.Name = "borderLabel";
			// 
			// width
			// 
			resources.ApplyResources(this.width, "width");
			this.width.Name = "width";
			// 
			// widthLabel
			// 
			resources.ApplyResources(this.widthLabel, "widthLabel");
			this.widthLabel.Name = "widthLabel";
			// 
			// cellSpacing
			// 
			resources.ApplyResources(this.cellSpacing, "cellSpacing");
			this.cellSpacing.Name = "cellSpacing";
			// 
			// cSpacingLabel
			// 
			resources.ApplyResources(this.cSpacingLabel, "cSpacingLabel");
			this.cSpacingLabel.Name = "cSpacingLabel";
			// 
			// cellPadding
			// 
			resources.ApplyResources(this.cellPadding, "cellPadding");
			this.cellPadding.Name = "cellPadding";
			// 
			// cPaddingLabel
			// 
			resources.ApplyResources(this.cPaddingLabel, "cPaddingLabel");
			this.cPaddingLabel.Name = "cPaddingLabel";
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.groupBox3);
			resources.ApplyResources(this.tabPage1, "tabPage1");
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.bAllApply);
			this.groupBox3.Controls.Add(this.vAlignAllCells);
			this.groupBox3.Controls.Add(this.hAlignAllCells);
			this.groupBox3.Controls.Add(this.allCellsStyle);
			this.groupBox3.Controls.Add(this.allCellsStyleLabel);
			this.groupBox3.Controls.Add(this.hAlignLabel);
			this.groupBox3.Controls.Add(this.vAlignLabel);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// bAllApply
			// 
			resources.ApplyResources(this.bAllApply, "bAllApply");
			this.bAllApply.Name = "bAllApply";
			this.bAllApply.UseVisualStyleBackColor = true;
			this.bAllApply.Click += new System.EventHandler(this.bAllApply_Click);
			// 
			// vAlignAllCells
			// 
			this.vAlignAllCells.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.vAlignAllCells.FormattingEnabled = true;
			this.vAlignAllCells.Items.AddRange(new object[] {
            resources.GetString("vAlignAllCells.Items"),
            resources.GetString("vAlignAllCells.Items1"),
            resources.GetString("vAlignAllCells.Items2"),
            resources.GetString("vAlignAllCells.Items3")});
			resources.ApplyResources(this.vAlignAllCells, "vAlignAllCells");
			this.vAlignAllCells.Name = "vAlignAllCells";
			// 
			// hAlignAllCells
			// 
			this.hAlignAllCells.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.hAlignAllCells.FormattingEnabled = true;
			this.hAlignAllCells.Items.AddRange(new object[] {
            resources.GetString("hAlignAllCells.Items"),
            resources.GetString("hAlignAllCells.Items1"),
            resources.GetString("hAlignAllCells.Items2"),
            resources.GetString("hAlignAllCells.Items3")});
			resources.ApplyResources(this.hAlignAllCells, "hAlignAllCells");
			this.hAlignAllCells.Name = "hAlignAllCells";
			// 
			// allCellsStyle
			// 
			resources.ApplyResources(this.allCellsStyle, "allCellsStyle");
			this.allCellsStyle.Name = "allCellsStyle";
			// 
			// allCellsStyleLabel
			// 
			resources.ApplyResources(this.allCellsStyleLabel, "allCellsStyleLabel");
			this.allCellsStyleLabel.Name = "allCellsStyleLabel";
			// 
			// hAlignLabel
			// 
			resources.ApplyResources(this.hAlignLabel, "hAlignLabel");
			this.hAlignLabel.Name = "hAlignLabel";
			// 
			// vAlignLabel
			// 
			resources.ApplyResources(this.vAlignLabel, "vAlignLabel");
			this.vAlignLabel.Name = "vAlignLabel";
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
			resources.ApplyResources(this.bOK, "bOK");
			this.bOK.Name = "bOK";
			this.bOK.UseVisualStyleBackColor = true;
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// ctxCellMenu
			// 
			this.ctxCellMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addColItem,
            this.addRowItem,
            this.toolStripSeparator1,
            this.addLastColItem,
            this.addLastRowItem,
            this.toolStripSeparator2,
            this.splitCellItem,
            this.mergeCellsHorizontalItem,
            this.mergeCellsVerticalItem,
            this.toolStripSeparator3,
            this.delColItem,
            this.delRowItem,
            this.toolStripSeparator4,
            this.cellProperitiesItem});
			this.ctxCellMenu.Name = "ctxCellMenu";
			resources.ApplyResources(this.ctxCellMenu, "ctxCellMenu");
			// 
			// addColItem
			// 
			this.addColItem.Name = "addColItem";
			resources.ApplyResources(this.addColItem, "addColItem");
			this.addColItem.Click += new System.EventHandler(this.addColItem_Click);
			// 
			// addRowItem
			// 
			this.addRowItem.Name = "addRowItem";
			resources.ApplyResources(this.addRowItem, "addRowItem");
			this.addRowItem.Click += new System.EventHandler(this.addRowItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// addLastColItem
			// 
			this.addLastColItem.Name = "addLastColItem";
			resources.ApplyResources(this.addLastColItem, "addLastColItem");
			this.addLastColItem.Click += new System.EventHandler(this.addLastColItem_Click);
			// 
			// addLastRowItem
			// 
			this.addLastRowItem.Name = "addLastRowItem";
			resources.ApplyResources(this.addLastRowItem, "addLastRowItem");
			this.addLastRowItem.Click += new System.EventHandler(this.addLastRowItem_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// splitCellItem
			// 
			this.splitCellItem.Name = "splitCellItem";
			resources.ApplyResources(this.splitCellItem, "splitCellItem");
			this.splitCellItem.Click += new System.EventHandler(this.splitCellItem_Click);
			// 
			// mergeCellsHorizontalItem
			// 
			this.mergeCellsHorizontalItem.Name = "mergeCellsHorizontalItem";
			resources.ApplyResources(this.mergeCellsHorizontalItem, "mergeCellsHorizontalItem");
			this.mergeCellsHorizontalItem.Click += new System.EventHandler(this.mergeCellsHorizontalItem_Click);
			// 
			// mergeCellsVerticalItem
			// 
			this.mergeCellsVerticalItem.Name = "mergeCellsVerticalItem";
			resources.ApplyResources(this.mergeCellsVerticalItem, "mergeCellsVerticalItem");
			this.mergeCellsVerticalItem.Click += new System.EventHandler(this.mergeCellsVerticalItem_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// delColItem
			// 
			this.delColItem.Name = "delColItem";
			resources.ApplyResources(this.delColItem, "delColItem");
			this.delColItem.Click += new System.EventHandler(this.delColItem_Click);
			// 
			// delRowItem
			// 
			this.delRowItem.Name = "delRowItem";
			resources.ApplyResources(this.delRowItem, "delRowItem");
			this.delRowItem.Click += new System.EventHandler(this.delRowItem_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// cellProperitiesItem
			// 
			resources.ApplyResources(this.cellProperitiesItem, "cellProperitiesItem");
			this.cellProperitiesItem.Name = "cellProperitiesItem";
			this.cellProperitiesItem.Click += new System.EventHandler(this.cellProperitiesItem_Click);
			// 
			// bImportCSV
			// 
			resources.ApplyResources(this.bImportCSV, "bImportCSV");
			this.bImportCSV.Name = "bImportCSV";
			this.bImportCSV.UseVisualStyleBackColor = true;
			this.bImportCSV.Click += new System.EventHandler(this.bImportCSV_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.tabControl1);
			this.panel1.Controls.Add(this.bCancel);
			this.panel1.Controls.Add(this.bImportCSV);
			this.panel1.Controls.Add(this.bOK);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// toolTip1
			// 
			this.toolTip1.AutomaticDelay = 200;
			// 
			// TableForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bCancel;
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TableForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.tabControl1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.border)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cellSpacing)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cellPadding)).EndInit();
			this.tabPage1.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ctxCellMenu.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Explicit interface member; the unqualified call inside resolves to the form's own
		/// ShowDialog, so it does not recurse.
		/// </summary>
		System.Windows.Forms.DialogResult DORDANOR.forms.components.interfaces.IComponentForm<DORDANOR.visualize.components.table.TableComponent>.ShowDialog(System.Windows.Forms.IWin32Window a)
		{
			return ShowDialog(a);
		}
		#endregion
	}
}
