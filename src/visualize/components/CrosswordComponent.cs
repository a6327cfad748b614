/*
 * Crossword puzzle component that holds a grid size and a list of phrases, each with a word, a
 * clue, a start cell and an orientation. It is read from XML attributes and cw-phrase children and
 * written back as XML by ToString. prepareTable lays the phrases into three parallel grids:
 * letters, the owning phrase index of each cell, and a 1-based legend number at each phrase start.
 * The render methods and checkDefinition rebuild these grids before using them; checkAnswer and
 * retrieveAnswer use whatever grids were last built. An answer is kept as rows of uppercase
 * letters with '_' for empty cells, produced by tableToString and parsed by tableFromString.
 * retrieveAnswer reads it back from the HTML cells with ids cwY{row}X{col}, and checkAnswer scores
 * it 100 or 0.
 */
using System;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;


using mshtml;
using DORDANOR.data;
using DORDANOR.data.course.items;
using DORDANOR.data.course;
using DORDANOR.visualize.components.framework;
using DORDANOR.visualize.helpers;

namespace DORDANOR.visualize.components
{
    #region ComponentCrossword
    public class CrosswordComponent : AnyComponent, ICloneable
    {
        #region properties

        public const string TAG = "crossword";

        public List<Phrase> phrases;

        /// <summary>
        /// Letters indexed [row, column], that is [y, x]. '\0' marks an unused cell and (char)255
        /// marks two phrases disagreeing on a letter.
        /// </summary>
        private char[,] tableChars;
        /// <summary>
        /// For each letter cell, the index into phrases of the last phrase that wrote it. Unused
        /// cells also hold 0.
        /// </summary>
        private int[,] tableIndexes;
        /// <summary>
        /// 1-based phrase number at the start cell of each phrase, 0 elsewhere, so 0 means no
        /// legend number.
        /// </summary>
        private int[,] legendIndexes;

        /// <summary>
        /// When true, renderQuestion and renderAnswer add a header row of column numbers and a
        /// leading cell with the row number on each row.
        /// </summary>
        public bool withLabels;

        private int _width;
        private int _height;
        private bool _legend;
        private bool _pinnedDef;
        /// <summary>
        /// Language code for the special character pad; -1 means none.
        /// </summary>
        private int _charPad;

        /// <summary>
        /// The setter rebuilds the grids for the new width. If a phrase then falls outside the
        /// grid, prepareTable throws IndexOutOfRangeException, which is caught here and the
        /// previous width restored.
        /// </summary>
        public int width
        {
            get
            {
                return _width;
            }
            set
            {
                int backup = _width;
                try
                {
                    _width = value;
                    prepareTable(false);
                }
                catch (IndexOutOfRangeException)
                {
                    _width = backup;
                }
            }
        }

        /// <summary>
        /// Same rebuild-and-restore behaviour as width, applied to the number of rows.
        /// </summary>
        public int height
        {
            get
            {
                return _height;
            }
            set
            {
                int backup = _height;
                try
                {
                    _height = value;
                    prepareTable(false);
                }
                catch (IndexOutOfRangeException)
                {
                    _height = backup;
                }
            }
        }

        public bool legend
        {
            get
            {
                return _legend;
            }
            set
            {
                _legend = value;
            }
        }

        public bool pinnedDef
        {
            get
            {
                return _pinnedDef;
            }
            set
            {
                _pinnedDef = value;
            }
        }

        public int charPad
        {
            get
            {
                return _charPad;
            }
            set
            {
                _charPad = value;
            }
        }
        #endregion

        #region phrases definition

        public class Phrase : ICloneable
        {
            public string value;
            public string definition;
            public int x, y;
            public bool vertical;

            public Phrase()
            {
                value = "-";
            }

            /// <summary>
            /// Moves and truncates the phrase so it fits a w×h grid. For example, horizontal
            /// "HELLO" with w=4 and x=2 becomes "HELL", and since 2+4 &gt; 4, x becomes 0. A
            /// negative coordinate is raised to 0, and the cross coordinate is capped at the last
            /// row or column.
            /// </summary>
            public void checkBounds(int w, int h)
            {
                if (x < 0)
                    x = 0;
                if (y < 0)
                    y = 0;
                if (vertical)
                {
                    if (value.Length > h)
                        value = value.Substring(0, h);
                    if (y + value.Length > h)
                    {
                        y = h - value.Length;
                    }
                    if (x >= w)
                        x = w - 1;
                }
                else
                {
                    if (value.Length > w)
                        value = value.Substring(0, w);
                    if (x + value.Length > w)
                    {
                        x = w - value.Length;
                    }
                    if (y >= h)
                        y = h - 1;
                }
            }

            public override string ToString()
            {
                // Shows the clue; a null definition formats as an empty string.
                return String.Format("{0}", definition);
            }

            #region ICloneable Members

            public object Clone()
            {
                // A shallow copy is enough because all fields are strings or value types.
                return this.MemberwiseClone();
            }

            #endregion
        }

        #endregion

        #region constructors
        public CrosswordComponent()
            : base()
        {
            // The element id comes from compId so that several crosswords on one page get distinct
            // ids.
            elementId = String.Format("crossword{0}", compId);
            tag = CrosswordComponent.TAG;

            _width = 0;
            _height = 0;
            _legend = false;
            _pinnedDef = false;
            // -1 means no character pad; ToString and renderQuestion test for this value.
            _charPad = -1;

            phrases = new List<Phrase>();
            withLabels = false;
        }


        /// <summary>
        /// Reads the optional attributes width, height, legend, pinned-definition and charpad; a
        /// missing attribute leaves the default from the parameterless constructor. Phrase
        /// positions are not checked against the grid here.
        /// </summary>
        public CrosswordComponent(XmlNode node)
            : this()
        {

            XmlAttribute att;

            if (node.Attributes != null)
            {
                att = node.Attributes["width"];
                if (att != null)
                    _width = XmlConvert.ToInt32(att.Value);

                att = node.Attributes["height"];
                if (att != null)
                    _height = XmlConvert.ToInt32(att.Value);

                att = node.Attributes["legend"];
                if (att != null)
                    _legend = XmlConvert.ToBoolean(att.Value);

                att = node.Attributes["pinned-definition"];
                if (att != null)
                    _pinnedDef = XmlConvert.ToBoolean(att.Value);

                att = node.Attributes["charpad"];
                if (att != null)
                    _charPad = Language.FromString(att.Value);
            }

            // Only cw-phrase children become phrases, in document order, and that order fixes
            // their indexes and legend numbers. A phrase without a cw-value child keeps the value
            // "-", and one without x or y keeps 0.
            foreach (XmlNode node2 in node.ChildNodes)
            {
                if (node2.Name == "cw-phrase")
                {
                    Phrase p = new Phrase();

                    if (node2.Attributes != null)
                    {
                        att = node2.Attributes["x"];
                        if (att != null)
                            p.x = XmlConvert.ToInt32(att.Value);

                        att = node2.Attributes["y"];
                        if (att != null)
                            p.y = XmlConvert.ToInt32(att.Value);

                        att = node2.Attributes["orientation"];
                        if (att != null)
                            p.vertical = att.Value.ToLower().Equals("vertical");
                    }

                    foreach (XmlNode node3 in node2.ChildNodes)
                    {
                        switch (node3.Name)
                        {
                            case "cw-value":
                                p.value = node3.InnerText;
                                break;
                            case "cw-definition":
                                p.definition = node3.InnerText;
                                break;
                        }
                    }
                    phrases.Add(p);
                }
            }
        }

        #endregion


        /// <summary>
        /// Serialises to the same XML shape the XmlNode constructor reads. Width and height are
        /// written only when positive, the two flags only when true and charpad only when not -1,
        /// while x and y are always written. Values and clues are XML-escaped, and a null
        /// definition is written empty.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("<{0}", tag);
            if (_width > 0)
                sb.AppendFormat(" width=`{0}`", _width);
            if (_height > 0)
                sb.AppendFormat(" height=`{0}`", _height);
            if (_legend)
                sb.Append(" legend=`true`");
            if (_pinnedDef)
                sb.Append(" pinned-definition=`true`");
            if (_charPad != -1)
                sb.AppendFormat(" charpad=`{0}`", Language.ToString(_charPad));
            sb.Append(">");

            foreach (Phrase p in phrases)
            {
                sb.AppendLine();
                sb.AppendFormat("<cw-phrase x=`{0}` y=`{1}`", p.x, p.y);
                if (p.vertical)
                    sb.Append(" orientation=`vertical`");
                sb.Append(">");
                sb.AppendFormat("<cw-value>{0}</cw-value>", System.Security.SecurityElement.Escape(p.value).Replace("`", "&#96;"));
                sb.AppendFormat("<cw-definition>{0}</cw-definition>", System.Security.SecurityElement.Escape(p.definition ?? "").Replace("`", "&#96;"));
                sb.Append("</cw-phrase>");
            }

            sb.AppendFormat("</{0}>", tag);

            // Backticks are used while building so quotes need no escaping, then all are turned
            // into double quotes. A backtick inside a value or definition is escaped first, so it
            // stays a backtick.
            return sb.Replace("`", "\"").ToString();
        }



        /// <summary>
        /// Builds the question grid into res. Each cell's markup depends on the mode and on whether
        /// the cell is blank, in conflict or holds a letter. It then adds footer definition divs,
        /// an optional character pad and an optional numbered legend table. renderEdit uses this
        /// same method.
        /// </summary>
        protected override void renderQuestion()
        {
            prepareTable(false);
            // The saved answer is parsed so that letters already typed reappear in their cells.
            char[,] ans = tableFromString(this.answer.String);

            //---------------------------------------
            // layout
            if (host.mode == Visualizer.MODE.EDIT)
            {
                // Edit mode has no wrapping div and gives the table the element id plus a
                // double-click handler that receives that id.
                res.Append("<table class=`cwPuzzleTab`");
                res.AppendFormat(" id=`{0}` ondblclick=`edDblClick('{0}');` contentEditable=`false`", elementId);
                res.Append(">");
            }
            else
            {
                res.Append("<div class=`cwPuzzleDiv`>");
                res.Append("<table class=`cwPuzzleTab`");

                if (host.mode == Visualizer.MODE.QUESTION)
                {
                    res.Append(" onkeypress=`cwKeyPressed(event);` onkeydown=`return cwKeyDown(event);`");
                }

                res.Append(">");
            }
            // Grids up to 20 columns use a fixed box size of 1/29 of the resolution width; wider
            // ones use width / (columns × 1.5). For example, with a width of 1024 and 30 columns
            // the box is 1024 / 45 = 22 px, against 35 px for narrow grids.
            int boxSize = (_width <= 20) ? Resolutions.getWidth(host.resolution) / 29
                : Resolutions.getWidth(host.resolution) / (int)(_width * 1.5);

            //indexes
            if (withLabels)
            {
                // Header row with an empty corner cell followed by the column numbers 0 to
                // width-1.
                res.AppendFormat("<tr><td style=`width: {0}px; height: {0}px;`>&nbsp;</td>", boxSize).AppendLine();
                for (int j = 0; j < _width; j++)
                {
                    res.AppendFormat("<td style=`width: {0}px; height: {0}px;`>{1}</td>", boxSize, j);
                }
                res.Append("</tr>").AppendLine();
            }

            for (int i = 0; i < _height; i++)
            {
                res.Append("<tr>").AppendLine();

                // labels 1
                if (withLabels)
                {
                    res.AppendFormat("<td>{0}</td>", i);
                }

                // main area
                for (int j = 0; j < _width; j++)
                {
                    // The cwY{i}X{j} id is the key retrieveAnswer uses to read the typed letter
                    // back.
                    res.AppendFormat("<td id=`cwY{0}X{1}` style=`width: {2}px; height: {2}px;` ", i, j, boxSize);
                    if (host.mode == Visualizer.MODE.EDIT)
                        res.Append("unselectable=`on` ");
                    // The correct letter in tableChars is never written into the question cell; it
                    // only picks which box style is used.
                    if (tableChars[i, j] == 0)
                    {
                        // no letter - blank box
                        res.Append("class=`cwBoxBlank`></td>");
                    }
                    else if (tableChars[i, j] == 255)  // error
                    {
                        // box with error - draw a '?'
                        res.Append("class=`cwBoxError`>?</td>");
                    }
                    else
                    {
                        // box with letter
                        string content = "&nbsp;";
                        // Only question mode attaches click and mouse handlers and fills content;
                        // in edit mode every letter box stays empty.
                        if (host.mode == Visualizer.MODE.QUESTION)
                        {
                            res.AppendFormat("onclick=`cwSelectBox({0}, {1}, {2});` ",
                                i, j, (_pinnedDef) ? "true" : "false");

                            if (_pinnedDef)
                            {
                                // The handler gets the cell's owning phrase index, which matches
                                // the cwDef{index} ids of the definition divs built below.
                                res.AppendFormat(" onmousedown=`cwMouseDown('{0}', event)`", tableIndexes[i, j]);
                            }
                            else
                            {
                                res.AppendFormat(" onmouseover=`cwMouseOver('{0}', event)`", tableIndexes[i, j]);
                                res.Append(" onmouseout=`cwMouseOut()` onmousemove=`cwMouseMove(event)`");
                            }

                            // A letter already typed takes precedence over the legend number; the
                            // number shows only in an empty cell where a phrase starts.
                            if (ans[i, j] > '\0')
                            {
                                content = ans[i, j].ToString().ToUpper();
                            }
                            else if (_legend)
                            {
                                int index = legendIndexes[i, j];
                                if (index > 0)
                                {
                                    content = String.Format("<sup class=`cwLegend`>{0}</sup>", index);
                                }
                            }
                        }
                        res.AppendFormat("class=`cwBoxNormal`>{0}</td>", content);
                    }
                }

                res.Append("</tr>").AppendLine();
            }

            // end of table
            res.Append("</table>");
            // Closes the wrapping div, which only non-edit modes open.
            if (host.mode != Visualizer.MODE.EDIT)
            {
                res.Append("</div>");
            }

            //---------------------------------------
            // console
            if (!host.isModeEdit)
            {
                StringBuilder extra = new StringBuilder();
                string charmap;

                //---------------------------------------
                // special character pad
                if (_pinnedDef && _charPad != -1)
                {
                    // The pad is offered only with pinned definitions, a charPad language set and
                    // a map file found for it. Its image map is added once to the footer.
                    charmap = CharPad.GetMapFileName(_charPad);
                    if (charmap != null)
                    {
                        extra.Append("<span class=`spFrameCharPad`");
                        // Click handler arguments are the language string, the map file path
                        // relative to temporary storage, and this component's element id.
                        extra.AppendFormat(" onclick=`cwCharClick('{0}'," , Language.ToString(_charPad));
                        extra.AppendFormat(" '{0}'," ,
                            host.data.storage.getTempFileRelative(charmap));
                        extra.AppendFormat(" '{0}', event)`>", elementId);
                        extra.AppendFormat("<img src=`{0}`/>&nbsp;",
                            host.data.storage.getTempFileRelative(
                            "gadgets/kbrd/misc_kbrd.gif"));
                        extra.Append("</span>");

                        host.addFooterHtml(CharPad.GetAreaMap(_charPad));
                    }
                }

                // phrase strings
                Phrase p;
                // One footer div per phrase, with id cwDef{i} where i is the phrase's index. The
                // same pad markup from extra is put in front of every div.
                StringBuilder sb = new StringBuilder();
                string downString = data.Txt.get("component.info.down");
                string acrossString = data.Txt.get("component.info.across");
                for (int i = 0; i < this.phrases.Count; i++)
                {
                    p = this.phrases[i];
                    sb.AppendFormat("<div class=`cwDefinition` id=`cwDef{0}`", i);
                    sb.Append(" onkeydown=`cwDefinitionDivKeyDown(event)`>");
                    sb.AppendFormat("{2}<strong>{1}</strong>:<br/><br/>{0}",
                         p.definition, (p.vertical) ? downString : acrossString, extra);
                    sb.Append("</div>");
                }

                // render
                host.addFooterHtml(sb.ToString());

                //---------------------------------------
                // crossword legend showing across/down clues
                if (_legend)
                {
                    // up receives the vertical phrases and down the horizontal ones. The first
                    // column is headed with the across label and lists down, so horizontal clues
                    // appear under "across".
                    List<Phrase> up = new List<Phrase>();
                    List<Phrase> down = new List<Phrase>();
                    foreach (Phrase ph in this.phrases)
                    {
                        if (ph.vertical)
                        {
                            up.Add(ph);
                        }
                        else
                        {
                            down.Add(ph);
                        }
                    }

                    // The table has as many rows as the longer list; the shorter column is padded
                    // with empty cells.
                    int max = Math.Max(up.Count, down.Count);
                    res.Append("<br/>");
                    res.Append("<table class=`cwPuzzleLegendTab`>");
                    res.Append("<tbody>");
                    res.Append("<tr>");
                    res.AppendFormat("<td class=`cwPuzzleLegendTabHeader`>{0}</td>", acrossString);
                    res.AppendFormat("<td class=`cwPuzzleLegendTabHeader`>{0}</td>", downString);
                    res.Append("</tr>");


                    for (int i = 0; i < max; i++)
                    {
                        Phrase downPhrase = (i < down.Count) ? down[i] : null;
                        // The number is read at the phrase's start cell. If a later phrase starts
                        // at the same cell, its number is shown, because prepareTable overwrites
                        // it.
                        int downIndex = (downPhrase != null) ? legendIndexes[downPhrase.y, downPhrase.x] : 0;

                        Phrase upPhrase = (i < up.Count) ? up[i] : null;
                        int upIndex = (upPhrase != null) ? legendIndexes[upPhrase.y, upPhrase.x] : 0;

                        res.Append("<tr>");
                        if (downIndex > 0)
                            res.AppendFormat("<td>{0}.{1}</td>", downIndex, downPhrase.definition);
                        else
                            res.Append("<td>&nbsp;</td>");
                        if (upIndex > 0)
                            res.AppendFormat("<td>{0}.{1}</td></tr>", upIndex, upPhrase.definition);
                        else
                            res.Append("<td>&nbsp;</td>");
                        res.Append("</tr>");
                    }
                    res.Append("</tbody>");
                    res.Append("</table>");
                }
            }
        }


        /// <summary>
        /// Builds the marked result grid. Blank and conflict cells are styled as in the question
        /// view, and each letter cell compares the correct letter with the typed one. No ids or
        /// handlers are emitted.
        /// </summary>
        protected override void renderAnswer()
        {
            prepareTable(false);
            char[,] ans = tableFromString(this.answer.String);

            res.Append("<div class=`cwPuzzleDiv`>");
            res.Append("<table class=`cwPuzzleTab`>");

            // Uses the same box size rule as renderQuestion: above 20 columns the grid counts as
            // small and mismatched cells also shrink their text to 75%.
            bool small = (_width > 20);
            int boxSize = small ? Resolutions.getWidth(host.resolution) / (int)(_width * 1.5)
                : Resolutions.getWidth(host.resolution) / 29;

            if (withLabels)
            {
                res.AppendFormat("<tr><td style=`width: {0}px; height: {0}px;`>&nbsp;</td>", boxSize).AppendLine();
                for (int j = 0; j < _width; j++)
                {
                    res.AppendFormat("<td style=`width: {0}px; height: {0}px;`>{1}</td>", boxSize, j);
                }
                res.Append("</tr>").AppendLine();
            }

            for (int i = 0; i < _height; i++)
            {
                res.Append("<tr>").AppendLine();

                // labels 1
                if (withLabels)
                {
                    res.AppendFormat("<td>{0}</td>", i);
                }

                for (int j = 0; j < _width; j++)
                {
                    res.AppendFormat("<td style=`width: {0}px; height: {0}px;` ", boxSize);

                    if (tableChars[i, j] == 0)
                    {
                        // no letter - blank box
                        res.Append("class=`cwBoxBlank`>");
                    }
                    else if (tableChars[i, j] == 255)  // error
                    {
                        // box with error - draw a '?'
                        res.Append("class=`cwBoxError`>?");
                    }
                    else
                    {
                        res.Append("class=`cwBoxNormal`>");

                        // box with letter
                        string correct = (tableChars[i, j] > '\0') ? tableChars[i, j].ToString().ToUpper() : "-";
                        // Both letters are uppercased before comparing, so a typed 'a' matches a
                        // correct 'A'. An empty cell becomes "-" and shows only the correct
                        // letter, while a wrong letter appears as a superscript above the correct
                        // one.
                        string found = (ans[i, j] > '\0') ? ans[i, j].ToString().ToUpper() : "-";

                        if (correct.Equals(found))
                        {
                            res.AppendFormat("<span class=`cwGoodAnswer`>{0}</span>", correct);
                        }
                        else
                        {
                            if (small) res.Append("<span style=`font-size: 75%`>");
                            if (ans[i, j] > '\0')
                            {
                                res.AppendFormat("<sup class=`cwWrongAnswer`>{0}</sup>", found);
                            }
                            res.AppendFormat("<span class=`missingAnswer`>{0}</span>", correct);
                            if (small) res.Append("</span>");
                        }
                    }
                    res.Append("</td>");
                }
                res.Append("</tr>").AppendLine();
            }

            res.Append("</table>");
            res.Append("</div>");
        }

        protected override void renderEdit()
        {
            this.renderQuestion();
        }

        #region ForUI

        /// <summary>
        /// Always true: the crossword takes typed input from the user.
        /// </summary>
        public override bool isInteractive
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region public override bool FindText(string pattern, RegexOptions opts)
        /// <summary>
        /// Search a text expression in component's properties.
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="opts"></param>
        /// <returns></returns>
        public override bool FindText(string pattern, RegexOptions opts)
        {
            // True as soon as any phrase's value or clue matches the pattern; a null clue is
            // tested as an empty string.
            if (this.phrases != null)
                foreach (Phrase p in this.phrases)
                {
                    if (Regex.IsMatch(p.value, pattern, opts) ||
                        Regex.IsMatch(p.definition ?? "", pattern, opts))
                        return true;
                }

            return false;
        }
        #endregion

        #region ComponentAnswers
        /// <summary>
        /// Builds a new grid from the first character of each cell's visible text; cells missing
        /// from the document, or empty, stay '\0'. The legend check uses legendIndexes from the
        /// last prepareTable call.
        /// </summary>
        public override ComponentAnswer retrieveAnswer(IHTMLDocument3 doc)
        {
            IHTMLElement cell;
            string id, txt;
            char[,] ans = new char[_height, _width];
            for (int i = 0; i < _height; i++)
            {
                for (int j = 0; j < _width; j++)
                {
                    id = String.Format("cwY{0}X{1}", i, j);
                    cell = doc.getElementById(id);
                    if (cell != null)
                    {
                        txt = cell.innerText;
                        if (txt != null && txt.Length > 0)
                        {
                            if (_legend)
                            {
                                int index = legendIndexes[i, j];
                                // An untouched start cell holds only its legend number as a
                                // superscript, so its text would read as the digit. It is matched
                                // against the markup form expected here (uppercase SUP, unquoted
                                // class) and turned into a space, which tableToString writes as
                                // '_'. For example, legend 3 with text "3" becomes "_".
                                if (index > 0 &&
                                    cell.innerHTML == String.Format("<SUP class=cwLegend>{0}</SUP>", index))
                                {
                                    // avoid character injection
                                    txt = " ";
                                }
                            }
                            ans[i, j] = txt[0];
                        }
                    }
                }
            }

            // The answer object is updated in place and also returned.
            this.answer.String = tableToString(ans);

            return this.answer;
        }

        public override void setAnswerFirstCorrect()
        {
        }

        public override byte checkAnswer()
        {
            // Both strings come from tableToString and are uppercased, so case does not matter.
            // Any single differing cell gives 0; there is no partial score.
            string correct = this.tableToString(this.tableChars);

            if (this.answer.String.Equals(correct))
            {
                return (byte)100;
            }

            return (byte)0;
        }
        #endregion

        #region check
        public override string[] checkDefinition(ItemBody item, List<string> usedMediaFiles)
        {
            List<String> errors = new List<String>();

            
            try
            {
                // Passing true makes a letter conflict throw. A phrase running off the grid also
                // throws, and either failure becomes one error naming the page number and element
                // id.
                prepareTable(true);
            }
            catch (Exception)
            {
                errors.Add(String.Format(Txt.get("validator.error.crossword-error"),
                item.pageNum, this.elementId));
            }

            return errors.ToArray();
        }
        #endregion

        /// <summary>
        /// Use internal phrases list to build crossword table.
        /// Throws exception if an intersection is invalid
        /// </summary>
        private void prepareTable(bool throwExceptions)
        {
            // New grids are allocated on every call, which clears earlier results. A phrase
            // crossing the grid edge throws IndexOutOfRangeException whatever throwExceptions is.
            // After each phrase is placed, its start cell gets the legend number k+1, overwriting
            // any earlier phrase starting there.
            tableChars = new char[_height, _width];
            tableIndexes = new int[_height, _width];
            legendIndexes = new int[_height, _width];

            char character;
            Phrase p;
            // insert phrase data in good indexes
            for (int k = 0; k < phrases.Count; k++)
            {
                p = phrases[k];
                if (!p.vertical)
                {
                    for (int i = 0; i < p.value.Length; i++)
                    {
                        // Letters may cross only where they agree, ignoring case. For example,
                        // "CAT" across and "COW" down, both at (0,0), share the 'C'. "DOG" down
                        // from (0,0) would clash, and the cell would be set to 255 or the method
                        // would throw. A cell already at 255 never matches a letter, so it stays
                        // marked as an error.
                        character = tableChars[p.y, p.x + i];
                        if (character != '\0' &&
                            Char.ToUpper(character) != Char.ToUpper(p.value[i]))
                        {
                            if (throwExceptions) throw new ArithmeticException();
                            // mark error char
                            tableChars[p.y, p.x + i] = (char)255;
                        }
                        else
                        {
                            tableChars[p.y, p.x + i] = p.value[i];
                            // A shared cell takes the index of the later phrase, so the definition
                            // it points to is that of the last phrase written there.
                            tableIndexes[p.y, p.x + i] = k;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < p.value.Length; i++)
                    {
                        character = tableChars[p.y + i, p.x];
                        if (character != '\0' &&
                            Char.ToUpper(character) != Char.ToUpper(p.value[i]))
                        {
                            if (throwExceptions) throw new ArithmeticException();
                            // mark error char
                            tableChars[p.y + i, p.x] = (char)255;
                        }
                        else
                        {
                            tableChars[p.y + i, p.x] = p.value[i];
                            tableIndexes[p.y + i, p.x] = k;
                        }
                    }
                }

                // save indexes2 for legend
                legendIndexes[p.y, p.x] = k+1;
            }
        }

        /// <summary>
        /// Generate a string from table
        /// </summary>
        /// <param name="tab"></param>
        /// <returns></returns>
        private string tableToString(char[,] tab)
        {
            // Rows are written top to bottom, each followed by Environment.NewLine. Both '\0' and
            // a space become '_', and the whole result is uppercased. For example, a 2×3 grid with
            // rows "cat" and "a" plus two empty cells gives "CAT", newline, "A__", newline.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < _height; i++)
            {
                for (int j = 0; j < _width; j++)
                {
                    if (tab[i, j] > '\0' && tab[i, j] != ' ')
                        sb.Append(tab[i, j]);
                    else
                        sb.Append("_");
                }
                sb.AppendLine();
            }

            return sb.ToString().ToUpper();
        }

        /// <summary>
        /// Build a char table from a string
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private char[,] tableFromString(string str)
        {
            int pos = 0;
            char[,] tab = new char[_height, _width];
            // Line breaks are removed first, so the cells are read purely in sequence: width
            // characters per row. A string built for another width would shift letters across
            // rows.
            str = str.Replace("\r\n", "");
            for (int i = 0; i < _height; i++)
            {
                for (int j = 0; j < _width; j++)
                {
                    // A string that is too short leaves the remaining cells '\0', and any extra
                    // characters are ignored.
                    if (str.Length <= pos)
                        return tab;
                    char c = str[pos++];
                    switch (c)
                    {
                        case '_':
                            tab[i, j] = '\0';
                            break;
                        default:
                            tab[i, j] = c;
                            break;
                    }
                }
            }
            return tab;
        }


        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone shares the grid arrays with the original until either copy calls
            // prepareTable, which allocates new ones.
            CrosswordComponent clone = (CrosswordComponent)this.MemberwiseClone();
            clone.phrases = new List<Phrase>();

            // make a deep copy on sentence list
            foreach (Phrase p in this.phrases)
            {
                // Each phrase is copied, so editing the clone's phrases leaves the original
                // unchanged. The clone also starts with a new, empty answer.
                clone.phrases.Add((Phrase)p.Clone());
            }
            // clean up component's state
            clone.answer = new ComponentAnswer();
            return clone;
        }

        #endregion
    }
    #endregion
}
