/*
 * Models an HTML table as a component. The model has table attributes, a flat list of cells in
 * reading order, one row entry per tr, colgroups and cellArray. cellArray is a rows by cols grid
 * in which each slot holds the index into cells of the cell covering it, or -1 while unfilled.
 * When the table is loaded from XML, tr elements set rows, the first row's colspans set cols, and
 * GetTableArray then lays the cells into the grid by their spans. The insert, split, merge and
 * delete methods change cells, rows and cols and then rebuild or remap the grid, so the three must
 * stay in step. Rendering writes the stored XML content through the host, while ToString rebuilds
 * markup from the model.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using DORDANOR.visualize.components.framework;
using mshtml;
using DORDANOR.data;
using System.Text.RegularExpressions;
using DORDANOR.data.course.items;

namespace DORDANOR.visualize.components.table
{
    public class TableComponent : AnyComponent
    {
        #region Constants

        public const string TAG = "table";

        #endregion

        #region Variables

        public int cellPadding;
        public int cellSpacing;
        public int border;
        public string frame;
        public string rules;
        public string style;
        public string className;
        public string width;
        /// <summary>
        /// Grid slots refer to cells by position here, so inserting or removing a cell shifts every
        /// later index.
        /// </summary>
        public List<TableCellComponent> cells;
        /// <summary>
        /// Holds the row attributes; CellsToString uses a default row for any position past the end
        /// of this list.
        /// </summary>
        public List<TableRowComponent> rowList;
        public List<TableColgroupTag> colGroups;
        /// <summary>
        /// Indexed [row, column]; a cell with rowspan 2 and colspan 3 fills a 2 by 3 block of slots
        /// with its index.
        /// </summary>
        public int[,] cellArray;
        /// <summary>
        /// Clone of the source table node. Rendering uses it and not the cell model, so cell edits
        /// appear in ToString but not in renderQuestion or renderEdit.
        /// </summary>
        public XmlNode content;

        /// <summary>
        /// When loading, rows counts tr elements and cols sums the colspans of the first row's
        /// cells.
        /// </summary>
        public int rows;
        public int cols;

        #endregion

        #region Constructors

        public TableComponent()
        {
            // compId 7, for example, gives "ttable7".
            elementId = String.Format("ttable{0}", compId);
            tag = TAG;
            border = 0;
            cellPadding = 0;
            cellSpacing = 0;
            content = null;
            frame = null;
            rules = null;
            style = null;
            className = null;
            width = "";            
            cells = new List<TableCellComponent>();
            rowList = new List<TableRowComponent>();
            colGroups = new List<TableColgroupTag>();
        }

        /// <summary>
        /// With insert set, builds an empty 2 by 2 table: two rows, four single cells and grid
        /// [[0,1],[2,3]].
        /// </summary>
        public TableComponent(bool insert) : this()
        {
            if (insert)
            {
                rows = 2;
                cols = 2;

                TableCellComponent cell;
                TableRowComponent row;

                for (int i = 0; i < rows; i++)
                {
                    row = new TableRowComponent();
                    rowList.Add(row);
                    for (int j = 0; j < cols; j++)
                    {
                        cell = new TableCellComponent();
                        cells.Add(cell);
                    }
                }

                InitializeCellArray();
                GetTableArray();
            }
        }

        public TableComponent(XmlNode node) : this()
        {
            // border, cellpadding and cellspacing go through XmlConvert.ToInt16, so a non-integer
            // value throws out of the constructor.
            if (node.Attributes != null)
            {
                XmlAttribute attr = node.Attributes["border"];
                if (attr != null)
                {
                    border = XmlConvert.ToInt16(attr.Value);
                }

                attr = node.Attributes["cellpadding"];
                if (attr != null)
                {
                    cellPadding = XmlConvert.ToInt16(attr.Value);
                }

                attr = node.Attributes["cellspacing"];
                if (attr != null)
                {
                    cellSpacing = XmlConvert.ToInt16(attr.Value);
                }

                attr = node.Attributes["frame"];
                if (attr != null)
                {
                    frame = attr.Value;
                }

                attr = node.Attributes["rules"];
                if (attr != null)
                {
                    rules = attr.Value;
                }

                attr = node.Attributes["style"];
                if (attr != null)
                {
                    style = attr.Value;
                }

                attr = node.Attributes["class"];
                if (attr != null)
                {
                    className = attr.Value;
                }

                attr = node.Attributes["width"];
                if (attr != null)
                {
                    width = attr.Value;
                }
            }
            // The order matters: GetCellsFromNode sets rows and cols, which InitializeCellArray
            // needs to size the grid before GetTableArray fills it.
            content = node.Clone();
            GetCellsFromNode(node);
            GetColGropusFromNode(node);
            InitializeCellArray();
            GetTableArray();

        }

        #endregion

        #region Render methods

        protected override void renderQuestion()
        {
            res.AppendFormat("<table");
            res.AppendFormat(" border=`{0}`", border);
            res.AppendFormat(" cellpadding=`{0}`", cellPadding);
            res.AppendFormat(" cellspacing=`{0}`", cellSpacing);

            if (frame != null)
                res.AppendFormat(" frame=`{0}`", escapeAttributeValue(frame));

            if (rules != null)
                res.AppendFormat(" rules=`{0}`", escapeAttributeValue(rules));

            // The question and answer output always carries a style attribute, holding a single
            // space when no style is set; edit mode and ToString omit it.
            res.Append(" style=` ");
            if (style != null && style.Length > 0)
                res.Append(escapeAttributeValue(style));
            res.Append("`");

            if (className != null && className.Length > 0)
                res.AppendFormat(" class=`{0}`", escapeAttributeValue(className));

            if (width != null && width.Length > 0)
                res.AppendFormat(" width=`{0}`", escapeAttributeValue(width));

            res.Append(">");
            if (content != null)
                host.renderComponents(content, res);
            res.Append("</table>");
        }

        protected override void renderAnswer()
        {
            this.renderQuestion();
        }

        protected override void renderEdit()
        {
            // Edit mode replaces the model's border and padding with 1 and 5, and adds the id, a
            // double-click call to edDblClick with elementId, and contentEditable false.
            res.AppendFormat("<table contentEditable=`false` id=`{0}` ondblclick=`edDblClick('{0}');`", elementId);
            res.AppendFormat(" border=`{0}`", 1);
            res.AppendFormat(" cellpadding=`{0}`", 5);
            res.AppendFormat(" cellspacing=`{0}`", cellSpacing);

            if (frame != null)
                res.AppendFormat(" frame=`{0}`", escapeAttributeValue(frame));

            if (rules != null)
                res.AppendFormat(" rules=`{0}`", escapeAttributeValue(rules));

            if (style != null && style.Length > 0)
                res.AppendFormat(" style=`{0}`", escapeAttributeValue(style));

            if (className != null && className.Length > 0)
                res.AppendFormat(" class=`{0}`", escapeAttributeValue(className));

            if (width != null && width.Length > 0)
                res.AppendFormat(" width=`{0}`", escapeAttributeValue(width));

            res.Append(">");
            if (content != null)
                host.renderComponents(content, res);
            res.Append("</table>");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Always false: retrieveAnswer gives null and checkAnswer reports 100, so the table
        /// gathers no answer.
        /// </summary>
        public override bool isInteractive
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Answer methods

        public override ComponentAnswer retrieveAnswer(IHTMLDocument3 doc)
        {
            return null;
        }

        public override void setAnswerFirstCorrect()
        {
        }

        public override byte checkAnswer()
        {
            return 100;
        }

        #endregion

        #region Search method

        /// <summary>
        /// Only the cells are searched; table attributes are not matched.
        /// </summary>
        public override bool FindText(string pattern, RegexOptions opts)
        {
            foreach (TableCellComponent tcc in cells)
            {
                if (tcc.FindText(pattern, opts))
                    return true;
            }
            return false;
        }

        #endregion

        #region Definition cheking method

        public override String[] checkDefinition(ItemBody item, List<string> usedMediaFiles)
        {
            return new String[] { };
        }

        #endregion

        #region ToString and Reverse engineering methods

        public override string ToString()
        {
            return ToString(true);
        }

        /// <summary>
        /// With appendContent false, only the tag and its attributes are written;
        /// reverseEngineerTag fills the content from the source XML instead of from the cells.
        /// </summary>
        public string ToString(bool appendContent)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<{0}", tag);
            sb.AppendFormat(" border=`{0}`", border);
            sb.AppendFormat(" cellpadding=`{0}`", cellPadding);
            sb.AppendFormat(" cellspacing=`{0}`", cellSpacing);

            if (frame != null)
                sb.AppendFormat(" frame=`{0}`", escapeAttributeValue(frame));

            if (rules != null)
                sb.AppendFormat(" rules=`{0}`", escapeAttributeValue(rules));

            if (style != null && style.Length > 0)
                sb.AppendFormat(" style=`{0}`", escapeAttributeValue(style));

            if (className != null && className.Length > 0)
                sb.AppendFormat(" class=`{0}`", escapeAttributeValue(className));

            if (width != null && width.Length > 0)
                sb.AppendFormat(" width=`{0}`", escapeAttributeValue(width));

            sb.Append(">");
            if (appendContent)
            {
                // Colgroups are written before the rows, where GetColGropusFromNode reads them,
                // before any tbody.
                foreach (TableColgroupTag colGroup in colGroups)
                    sb.Append(colGroup.ToString());

                if (cells != null && cells.Count > 0)
                    sb.Append(CellsToString());
            }
            sb.AppendFormat("</{0}>", tag);
            // This builder is not the render buffer, so its backticks are turned into quotes here
            // as well.
            sb.Replace("`", "\"");
            return sb.ToString();
        }

        /// <summary>
        /// Writes each row's opening, then each cell the first time its index exceeds the last one
        /// written. Because indices rise in reading order, a cell spanning rows appears only in its
        /// top row. Grid [[0,1],[0,2]], for example, writes cells 0 and 1 in row 0 and only cell 2
        /// in row 1.
        /// </summary>
        public string CellsToString()
        {
            StringBuilder sb = new StringBuilder();
            TableCellComponent tmpCell;
            TableRowComponent tmpRow;
            int lastCellNr = -1;

            for (int i = 0; i < rows; i++)
            {
                if (rowList.Count > i)
                    tmpRow = rowList[i];
                else
                    tmpRow = new TableRowComponent();
                // The closing tr is appended after the row's cells below.
                sb.Append(tmpRow.ToString());

                for (int j = 0; j < cols; j++)
                {
                    if (cellArray[i, j] > lastCellNr)
                    {
                        lastCellNr = cellArray[i, j];
                        tmpCell = cells[lastCellNr];
                        sb.Append(tmpCell.ToString());
                    }
                }
                sb.Append("</tr>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes the bare table element, then runs reverseEngineerText on the source children into
        /// it, so components nested in cells are replaced by their own markup.
        /// </summary>
        public override XmlNode reverseEngineerTag(XmlNode srcNode, XmlNode destNode, RevEngData data)
        {
            XmlDocumentFragment xdf = data.doc.CreateDocumentFragment();
            xdf.InnerXml = this.ToString(false);
            reverseEngineerText(srcNode, xdf.FirstChild, data);
            return destNode.AppendChild(xdf);
        }

        #endregion

        #region Reawake method

        /// <summary>
        /// Rebuilds the grid one column wider. Each free slot in column before gets the index of a
        /// new 1 by 1 cell. Every other slot takes the old cell from the same column (left of
        /// before) or one column left (right of before), with its index raised by the count of new
        /// cells added so far, and its spans are laid out again. For 2 by 2 [[0,1],[2,3]] with
        /// before 1, the result is [[0,1,2],[3,4,5]], with new cells at 1 and 4.
        /// </summary>
        public void InsertColumn(int before)
        {
            if (before < 0)
                return;
            int[,] tmpCellArray = cellArray;
            List<int> newCellId = new List<int>();
            int prShifting = 0;
            int cellNr = -1;

            cols++;
            
            InitializeCellArray();
            TableCellComponent tmpCell;

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (cellArray[i, j] == -1)
                    {
                        if (j == before)
                        {
                            prShifting++;
                            InsertToCellArray(cellNr + prShifting, 1, 1);
                            newCellId.Add(cellNr + prShifting);
                        }
                        else
                        {
                            if (j < before)                            
                                cellNr = tmpCellArray[i, j];                            
                            else                            
                                cellNr = tmpCellArray[i, j - 1];                            
                            tmpCell = cells[cellNr];                            
                            InsertToCellArray(cellNr + prShifting,tmpCell.colspan, tmpCell.rowspan);
                        }
                    }
                }
            }

            // The indices were recorded in ascending order and already count the earlier new
            // cells, so inserting in this order puts each new cell at its grid index.
            foreach (int i in newCellId)
            {
                // A separate cell object is inserted at every new position.
                tmpCell = new TableCellComponent();
                cells.Insert(i, tmpCell);
            }
        }

        public void InsertRow(int before)
        {
            // Out-of-range positions are clamped: a negative value becomes 0, and anything past
            // the end appends a last row.
            if (before < 0)
                before = 0;
            if (before > rows)
                before = rows;
            int[,] tmpCellArray = cellArray;

            int maxCellNr = -1;
            TableCellComponent tmpTcc;
            TableRowComponent tmpTrc = new TableRowComponent();

            if (before == rows)
                rowList.Add(tmpTrc);
            else
                rowList.Insert(before, tmpTrc);
            rows++;
            
            InitializeCellArray();

            for (int i = 0; i < before; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    cellArray[i, j] = tmpCellArray[i, j];
                    if (maxCellNr < cellArray[i, j])
                        maxCellNr = cellArray[i, j];
                }
            }

            // The new cells continue after the highest index above the new row. For [[0,1],[2,3]]
            // with before 1, they get indices 2 and 3.
            for (int i = 0; i < cols; i++)
            {
                maxCellNr++;
                tmpTcc = new TableCellComponent();
                cells.Insert(maxCellNr, tmpTcc);
                cellArray[before, i] = maxCellNr;
            }

            for (int i = before + 1; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    // Every slot below the new row shifts by cols, the number of cells just added;
                    // in that example, old row 1 becomes [4,5].
                    cellArray[i, j] = tmpCellArray[i - 1, j] + cols;
                }
            }
        }

        /// <summary>
        /// Turns a spanned cell into single cells. The first slot it covered keeps the original
        /// cell, and each later slot gets the next index after the highest seen so far. Indices
        /// after it are shifted by the count of new cells so far. For cells [c0,c1,c2], where c0
        /// has colspan 2 in grid [[0,0],[1,2]], the result is [[0,1],[2,3]], with one new cell at
        /// index 1.
        /// </summary>
        public void SplitCell(int id)
        {
            if (id == -1 || id >= cells.Count)
                return;
            if (cells[id].rowspan == 1 && cells[id].colspan == 1)
                return;

            int[,] tmpCellArray = cellArray;

            int maxCellNr = 0;
            int shf = 0;
            bool fr = true;
            List<int> cId = new List<int>();

            InitializeCellArray();

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (maxCellNr < tmpCellArray[i, j])
                        maxCellNr = tmpCellArray[i, j];
                    if (tmpCellArray[i, j] == id)
                    {
                        if (fr)
                            fr = false;
                        else
                            shf++;
                    }
                    if (tmpCellArray[i, j] != id)
                    {
                        cellArray[i, j] = tmpCellArray[i, j] + shf;
                    }
                    else
                    {
                        cellArray[i, j] = maxCellNr + shf;
                        cId.Add(maxCellNr + shf);
                    }
                }
            }

            // The first recorded slot belongs to the original cell, so no new cell is made for it.
            cId.RemoveAt(0);

            TableCellComponent tmpTcc;
            foreach (int i in cId)
            {
                tmpTcc = new TableCellComponent();
                cells.Insert(i, tmpTcc);
            }

            cells[id].colspan = 1;
            cells[id].rowspan = 1;
        }

        /// <summary>
        /// Vertical merge takes the cell below the bottom-right slot of cell id, adds its rowspan
        /// and removes it. Horizontal merge absorbs the next cell in reading order and its colspan.
        /// In 2 by 2 [[0,1],[2,3]], a vertical merge of 0 gives [[0,1],[0,2]] and a horizontal
        /// merge gives [[0,0],[1,2]].
        /// </summary>
        public void MergeCell(int id, bool vertical)
        {
            if (vertical)
            {
                int[] tmp = GetCellCoordinates(id);
                int cId = cellArray[tmp[0] + 1, tmp[1]];
                cells[id].rowspan += cells[cId].rowspan;
                cells.RemoveAt(cId);
            }
            else
            {
                cells[id].colspan += cells[id + 1].colspan;
                cells.RemoveAt(id + 1);
            }
            
            // The removal shifted every later index down by one, so the grid is rebuilt from the
            // spans.
            InitializeCellArray()
            ;
            GetTableArray();
        }

        /// <summary>
        /// Deletes the bottom row covered by cell id, but only when no cell in that row spans rows;
        /// otherwise it shows a message and returns false with nothing changed.
        /// </summary>
        public bool DeleteRow(int id)
        {
            int row = GetCellCoordinates(id)[0];
            int span = 1;

            int cellNr = -1;
            List<int> rmIds = new List<int>();
            // Stays true until a row-spanning cell is found; the scan stops at the first such
            // cell, and its rowspan goes into the message.
            bool err_col_span = true;

            for (int j = 0; j < cols; j++)
            {
                cellNr = cellArray[row, j];
                TableCellComponent tmpCell = cells[cellNr];
                if (!rmIds.Contains(cellNr))
                    rmIds.Add(cellNr);
                if (tmpCell.rowspan > 1)
                {
                    span = tmpCell.rowspan;
                    err_col_span = false;
                    break;              		           	
                }
            }

            if (!err_col_span)
            {
                Txt.MessageError(String.Format(Txt.get("component.error.rowspanned"), span));
                return false;
            }

            // The indices were collected left to right, so removing from the highest keeps the
            // remaining indices valid.
            rmIds.Reverse();
            foreach (int i in rmIds)
            {
                cells.RemoveAt(i);
            }

            rows--;
            rowList.RemoveAt(row);

            InitializeCellArray();
            GetTableArray();

            return true;
        }

        /// <summary>
        /// Deletes the rightmost column covered by cell id, unless a cell in that column spans
        /// columns; rowList is unaffected.
        /// </summary>
        public bool DeleteColumn(int id)
        {
            int col = GetCellCoordinates(id)[1];
            int span = 1;

            int cellNr = -1;
            List<int> rmIds = new List<int>();
            bool err_col_span = true;

            for (int i = 0; i < rows; i++)
            {
                cellNr = cellArray[i, col];
                TableCellComponent tmpCell = cells[cellNr];
                if (!rmIds.Contains(cellNr))
                    rmIds.Add(cellNr);
                if (tmpCell.colspan > 1)
                {
                    span = tmpCell.colspan;
                    err_col_span = false;
                    break;
                }
            }

            if (!err_col_span)
            {
                Txt.MessageError(String.Format(Txt.get("component.error.colspanned"), span));
                return false;
            }

            rmIds.Reverse();
            foreach (int i in rmIds)
            {
                cells.RemoveAt(i);
            }

            cols--;

            InitializeCellArray();
            GetTableArray();

            return true;
        }



        #endregion

        #region Private methods

        /// <summary>
        /// Walks the table recursively. Each tr adds a row entry and is then searched for its
        /// cells, and other elements such as tbody are searched through. Only cells met while rows
        /// is 1 add to cols, so a first row of a colspan-2 td and a plain td gives 3 columns; later
        /// rows leave cols alone.
        /// </summary>
        private void GetCellsFromNode(XmlNode node)
        { 		                
            if (node == null || !node.HasChildNodes)
		        return;

			TableCellComponent cell;

            for (XmlNode tmpNode = node.FirstChild; tmpNode != null; tmpNode = tmpNode.NextSibling)
            {
                switch (tmpNode.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (tmpNode.Name)
                        {
                            case "tr":
                                GetRowFromNode(tmpNode);
                                GetCellsFromNode(tmpNode);
                                break;
                            case "td":
                                // th cells share the list with td cells, which keeps indices in
                                // reading order.
                                cell = new TableCellComponent(tmpNode.Clone());
                                this.cells.Add(cell);
                                if (rows != 1)
                                    continue;

                                cols += cell.colspan;
                                break;
                            case "th":
                                cell = new TableCellHComponent(tmpNode.Clone());
                                this.cells.Add(cell);
                                if (rows != 1)
                                    continue;

                                cols += cell.colspan;                                
                                break;
                            default:
                                GetCellsFromNode(tmpNode);
                                break;
                        }
                        break;
                    default:
                        break;
                }
	        }
        }


        /// <summary>
        /// Copies style, class, align and valign of a tr into a new row entry and counts it in
        /// rows; the caller reads the row's cells.
        /// </summary>
        private void GetRowFromNode(XmlNode xn)
        {
            TableRowComponent tmpCell = new TableRowComponent();
            
            if (xn.Attributes != null)
	        {
		        XmlAttribute attr = xn.Attributes["style"];
		        if (attr != null)
		        {
			        tmpCell.style = attr.Value;
		        }
		        attr = xn.Attributes["class"];
		        if (attr != null)
		        {
			        tmpCell.className = attr.Value;
		        }
		        attr = xn.Attributes["align"];
		        if (attr != null)
		        {
			        tmpCell.align = attr.Value;
		        }
		        attr = xn.Attributes["valign"];
		        if (attr != null)
		        {
			        tmpCell.valign = attr.Value;
		        }
	        }
	        rowList.Add(tmpCell);
	        rows++;
	        
        }

        /// <summary>
        /// Reads colgroup children of the table up to the first tbody, comparing names
        /// case-insensitively; colgroups after a tbody are not read.
        /// </summary>
        private void GetColGropusFromNode(XmlNode node)
        {        
            colGroups.Clear();

            if (node == null || !node.HasChildNodes)
                return;

            for (XmlNode tmpNode = node.FirstChild; tmpNode != null; tmpNode = tmpNode.NextSibling)
            {
                if (tmpNode.NodeType == XmlNodeType.Element) 
                {
                    if (tmpNode.Name.ToLower() == "colgroup")
                    {
                        TableColgroupTag colGroup = new TableColgroupTag(tmpNode);
                        colGroups.Add(colGroup);
                    }
                    else if (tmpNode.Name.ToLower() == "tbody")
                    {
                        return;
                    }
		        }
	        }
        }

        /// <summary>
        /// Places cells in list order. Each goes into the first free slot in reading order and
        /// covers colspan columns and rowspan rows, so slots already taken by a rowspan from above
        /// are passed over. Cells c0 (rowspan 2), c1 and c2 in a 2 by 2 grid give [[0,1],[0,2]].
        /// Without forceClear the grid must already be all -1.
        /// </summary>
        public void GetTableArray(bool forceClear)
        {            
            if (forceClear)
                InitializeCellArray();
            int r = 0, c = 0, cellNr = 0;
            foreach (TableCellComponent child in this.cells)
            {
                InsertToCellArray(cellNr, child.colspan, child.rowspan);

                c += child.colspan;
                if (c >= cols)
                {
                    c = 0;
                    r++;
                }
                cellNr++;
            }
        }

        private void GetTableArray()
        {
            GetTableArray(false);
        }

        /// <summary>
        /// Backticks become &amp;#96;, so the later backtick-to-quote replacement cannot turn
        /// attribute text into quote marks.
        /// </summary>
        internal static string escapeAttributeValue(string str)
        {
            if (str == null)
                return null;

            return escapeString(str).Replace("`", "&#96;");
        }

        /// <summary>
        /// Finds the first -1 slot in reading order and fills one block from it, h columns wide and
        /// w rows tall, clipped at the grid edge; callers pass colspan, then rowspan. A full grid
        /// is left unchanged.
        /// </summary>
        private void InsertToCellArray(int id, int h, int w)
        {
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (cellArray[i, j] == -1)
                    {
                        for (int k = 0; k < w; k++)
                        {
                            for (int n = 0; n < h; n++)
                            {
                                if ((cellArray.GetLength(0) > i + k) && (cellArray.GetLength(1) > j + n))
                                    cellArray[i + k, j + n] = id;
                            }
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The old array keeps its size, so this must run after rows or cols change.
        /// </summary>
        private void InitializeCellArray()
        {
		    cellArray = new int[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    cellArray[i, j] = -1;
                }
            }
        }

        #endregion

        /// <summary>
        /// Finds the first slot holding nr, its top-left corner. With minimum set, it returns the
        /// bottom-right slot instead, for example {0,2} for a cell at (0,1) with colspan 2. An
        /// index not in the grid gives {-1,-1}.
        /// </summary>
        public int[] GetCellCoordinates(int nr, bool minimum)
        {
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (cellArray[i, j] == nr)
                    {
                        if (minimum)
                            return new int[] { i + cells[nr].rowspan - 1, j + cells[nr].colspan - 1 };
                        else
                            return new int[] { i, j };
                    }
                }
            }
            return new int[] { -1, -1 };
        }

        /// <summary>
        /// DeleteRow, DeleteColumn and MergeCell rely on this form returning the bottom-right slot.
        /// </summary>
        public int[] GetCellCoordinates(int nr)
        {
            return GetCellCoordinates(nr, true);
        }

        /// <summary>
        /// Lists, in column order, the distinct cells that start in row nr, skipping slots
        /// continued from the row above; grid [[0,1],[0,2]] gives {2} for row 1.
        /// </summary>
        public int[] GetCellFromRow(int nr)
        {
            List<int> tmpArr = new List<int>();
            int tmpCell;

            for (int j = 0; j < cols; j++)
            {
                tmpCell = cellArray[nr, j];
                if (nr == 0 || cellArray[nr - 1, j] != tmpCell)
                {
                    if (!tmpArr.Contains(tmpCell))
                        tmpArr.Add(tmpCell);
                }
            }
            return tmpArr.ToArray();
            
        }
    }
}
