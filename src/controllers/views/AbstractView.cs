/*
 * Builds HTML pages for vocabulary views into a shared StringBuilder and hands them back as
 * VisualizerData. A concrete view implements executeCommand, appends its body to res through the
 * helpers here (phrase tables read from SQLite, paging bars, links, icons), then calls
 * finishRendering, which captures res as content and then reuses res for the left menu. Every link
 * becomes an onClick call to the page's sinsClick or sinsClickAndSearch script functions with an
 * integer command code and ids. Pending and exam counts are cached in statics that hold -1 until
 * queried; the constructor and clearStatics reset them. Attribute values are delimited with
 * backticks rather than quotes.
 */
using System;
using System.Text;
using System.Data.SQLite;
using DORDANOR.data;
using DORDANOR.data.learn;
using DORDANOR.data.learn.items;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.registry;
using DORDANOR.data.database;
using DORDANOR.visualize;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.controllers.views
{
    /// <summary>
    /// Disposable base for views; subclasses override Dispose(bool) to release their own resources.
    /// </summary>
    public abstract class AbstractView : IDisposable
    {
        protected LearnManager mgr;
        protected IComponentHost host;
        /// <summary>
        /// res holds the page being built and is reused for the menu in finishRendering; buf is
        /// scratch space for highlighting search matches.
        /// </summary>
        protected StringBuilder res, buf;
        protected int lastOffset;
        /// <summary>
        /// Current sort column; it decides which header shows the arrow and which ORDER BY clause
        /// getOrderBy returns.
        /// </summary>
        protected COURSE_SORTING order;

        /// <summary>
        /// Shown in the menu search box, attribute-encoded, on every render.
        /// </summary>
        public static string lastSearch = null;
        /// <summary>
        /// Cached counts shared by all views; -1 means not yet queried, and any value of 0 or more
        /// is reused without querying again.
        /// </summary>
        public static int totalQueued = -1, totalExams = -1;

        /// <summary>
        /// Page size used by all navigation arithmetic and sent to the page-number script.
        /// </summary>
        public static int entriesPerPage = 18;
        /// <summary>
        /// Decide whether the back and forward menu items are clickable and use their _on images.
        /// </summary>
        public static bool backEnabled = false;
        public static bool forwardEnabled = false;


        /// <summary>
        /// Implemented by each concrete view; cmd, arg1 and arg2 are passed by ref so an
        /// implementation can rewrite them, and vd carries the rendered result.
        /// </summary>
        public abstract bool executeCommand(ref COMMAND cmd,
                ref int arg1, ref int arg2, string phrase,
                out VisualizerData vd);


        public AbstractView(LearnManager mgr, IComponentHost host)
        {
            this.mgr = mgr;
            this.host = host;

            res = new StringBuilder();
            buf = new StringBuilder();

            order = COURSE_SORTING.FREQUENCY;

            // Creating any view discards the cached counts, so the next menu render queries both
            // again.
            totalQueued = totalExams = -1;
        }




        /// <summary>
        /// Resets only the count caches; lastSearch and the back/forward flags keep their values.
        /// </summary>
        public static void clearStatics()
        {
            totalQueued = totalExams = -1;
        }


        /// <summary>
        /// Expects reader columns in this order: 0 item id, 1 phrase text, 2 text shown in
        /// parentheses, 3 status, 4 frequency (Int64), 5 category id, 6 category name, 7 course id,
        /// 8 course name. Appends one table row per record to res and returns the number of rows;
        /// an empty reader appends nothing and returns 0.
        /// </summary>
        protected int renderPhrasesFromReader(SQLiteDataReader reader, string search, COMMAND cmd, int currentParentId)
        {
            bool first = true, showOdd = false;
            string link;
            int rows = 0;
            buf.Length = 0;

            while (reader.Read())
            {
                // The header is written lazily on the first row, so an empty result leaves no
                // empty table in res.
                if (first)
                {
                    //Table header
                    res.AppendLine("<table class=`phrases`>");
                    res.AppendLine("<colgroup class=`checkbox`/>");
                    res.AppendLine("<colgroup class=`frequency`/>");
                    res.AppendLine("<colgroup class=`phrase`/>");
                    res.AppendLine("<colgroup class=`category`/>");
                    res.AppendLine("<colgroup class=`course`/>");
                    res.AppendLine("<tr>");
                    res.AppendFormat("<th>-</th>");
                    // These three headers are sortable links when cmd is not NOOP; the level
                    // column never is.
                    res.Append(renderTableHeader(cmd, COURSE_SORTING.FREQUENCY, Txt.get("vocabulary.table.order")));
                    res.Append(renderTableHeader(cmd, COURSE_SORTING.ALPHABETICALLY, Txt.get("vocabulary.table.phrase")));
                    res.Append(renderTableHeader(cmd, COURSE_SORTING.CATEGORY, Txt.get("vocabulary.table.category")));
                    res.AppendFormat("<th>{0}</th>", Txt.get("vocabulary.table.level"));
                    res.AppendLine("</tr>");
                    first = false;
                }
                // showOdd flips after each row, so every second row gets the odd class.
                if (showOdd)
                    res.AppendLine("<tr class=`odd`>");
                else
                    res.AppendLine("<tr>");

                string norm = reader.GetString(1);
                int courseId = reader.GetInt32(7);
                int id = reader.GetInt32(0);

                // Checkbox ids combine course and item, e.g. course 3 item 42 gives pcb_3_42, so
                // checked rows can be mapped back to both keys.
                res.AppendFormat("<td><input type=`checkbox` id=`pcb_{0}_{1}`/></td>", courseId, id);
                res.AppendFormat("<td>{0}</td>", reader.GetInt64(4));

                //Search phrase is underlined
                buf.Length = 0;
                int offset = 0;
                // The search text is used as a case-insensitive regex pattern; each match is
                // wrapped in an underline span and the text between matches is copied as is. For
                // norm "Hello hell" and search "hell" the result is the span around "Hell", then
                // "o ", then the span around "hell".
                if (null != search)
                {
                    System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(norm,
                        search, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    while (m.Success)
                    {
                        buf.Append(norm.Substring(offset, m.Index - offset));
                        buf.AppendFormat("<span class=`underline`>{0}</span>", m.Value);
                        offset = m.Index + m.Length;
                        m = m.NextMatch();
                    }
                    buf.Append(norm.Substring(offset));
                    norm = buf.ToString();
                }

                //Level
                string cls_on = "";
                // Memorized and final-drill items share one style, dismissed items get their own,
                // and any other status gets no class.
                switch ((ITEM_STATUS)reader.GetInt32(3))
                {
                    case ITEM_STATUS.MEMORIZED:
                    case ITEM_STATUS.FINAL_DRILL: 
                        cls_on = "memorized";
                        break;
                    case ITEM_STATUS.DISMISSED:   
                        cls_on = "dissmissed";
                        break;
                }

                // The phrase link carries the item id and the course id as its two arguments.
                link = renderLink(COMMAND.PHRASE_SHOW, norm, id, courseId, cls_on);
                res.AppendFormat("<td><strong>{0}</strong> <em>({1})</em></td>", link,
                    reader.GetString(2));

                //Category
                link = Txt.getFirstNChars(reader.GetString(6), 40);
                if (currentParentId != reader.GetInt32(5))
                    link = renderLink(COMMAND.CATEGORY_CHANGE, link, reader.GetInt32(5), -1/*ignoreLevel*/);
                res.AppendFormat("<td>{0}</td>", link);

                res.AppendFormat("<td>{0}</td>", getLevelName(reader.GetString(8)));

                res.AppendLine("</tr>");

                showOdd = !showOdd;
                rows++;
            }
            // The table is closed only when the first row opened it.
            if (!first)
                res.AppendLine("</table>");

            return rows;
        }


        /// <summary>
        /// With NOOP the header is plain text; otherwise it links with the sort value as its id,
        /// and the currently active sort gets a down-triangle marker.
        /// </summary>
        private string renderTableHeader(COMMAND cmd, COURSE_SORTING sort, string title)
        {
            if (cmd != COMMAND.NOOP)
            {
                string start = (sort == order ? "<th>{0} &#9660;</th>" : "<th>{0}</th>");
                return String.Format(start, renderLink(cmd, title, (int)sort));
            }
            return String.Format("<th>{0}</th>", title);
        }


        /// <summary>
        /// Keeps only the text after the first colon, e.g. "Vocabulary: Level 2" becomes "Level 2";
        /// a name with no colon, or one that starts with the colon, is returned unchanged.
        /// </summary>
        protected string getLevelName(string courseName)
        {
            //Do not display "Vocabulary: " part
            int pos = courseName.IndexOf(":");
            if (pos > 0)
                courseName = courseName.Substring(pos + 1).Trim();
            return courseName;
        }


        /// <summary>
        /// Writes the check-all link plus either a remove-from-pending or an add-to-pending link;
        /// both send the checked ids from getChecked() as the search argument.
        /// </summary>
        protected void renderPhraseListOptions(bool pendingList)
        {
            res.Append("<p><span class=`small`>");
            string img = renderIcon("gadgets/sins/small_check_all.png", Txt.get("vocabulary.info.check-all1"));
            res.AppendFormat("<a href=`#` onClick=`return checkAll();`>{0}</a> {1}<br/>", img, Txt.get("vocabulary.info.check-all2"));
            if (pendingList)
            {
                img = renderIcon("gadgets/sins/small_pending_remove.png", Txt.get("vocabulary.info.list-remove1"));
                res.AppendFormat("<a href=`#` onClick=`return sinsClickAndSearch({0}, 0, 0, getChecked());`>{1}</a> {2}<br/>",
                    (int)COMMAND.PENDING_REMOVE, img, Txt.get("vocabulary.info.list-add-remove2"));
            }
            else
            {
                img = renderIcon("gadgets/sins/small_pending_add.png", Txt.get("vocabulary.info.list-add1"));
                res.AppendFormat("<a href=`#` onClick=`return sinsClickAndSearch({0}, 0, 0, getChecked());`>{1}</a> {2}<br/>",
                    (int)COMMAND.PENDING_ADD, img, Txt.get("vocabulary.info.list-add-remove2"));
            }
            res.Append("<span></p>");
        }




        /// <summary>
        /// Initializers run in order: content is captured from res before renderMenuLeft clears res
        /// and refills it with the menu, so afterwards res holds the menu, not the body.
        /// </summary>
        protected VisualizerData finishRendering()
        {
            return new VisualizerData ()
            {
                content = res.ToString(),
                lesson = "",
                chapter = renderMenuLeft(),
                command = "COMMAND",
                focusElementId = "sinsPhrase",
                customScript = mgr.storage.readFile("js/vocabulary.js"),
                customStyles = mgr.storage.readFile("css/vocabulary.css")
            };
        }

        //
        // REUSABLE "CONTROLS":
        //




        protected string renderLink(COMMAND cmd, string title)
        {
            // The command is written as its integer value and the title is inserted unescaped, so
            // callers must pass ready-made HTML or safe text.
            return String.Format("<a href=`#` onClick=`return sinsClick({0}, 0);`>{1}</a>", (int) cmd, title);
        }




        protected string renderLink(COMMAND cmd, string title, int id)
        {
            // Single-id form; the script receives the command and the id.
            return String.Format("<a href=`#` onClick=`return sinsClick({0}, {1});`>{2}</a>",
                (int)cmd, id, title);
        }


        protected string renderLink(COMMAND cmd, string title, int id1, int id2)
        {
            // Two-id form, used for example for item id plus course id.
            return String.Format("<a href=`#` onClick=`return sinsClick({0}, {1}, {2});`>{3}</a>",
                (int)cmd, id1, id2, title);
        }


        protected string renderLink(COMMAND cmd, string title, int id1, int id2, string class2)
        {
            // Same as the two-id form but adds a CSS class to the anchor, such as the status class
            // from the phrase table.
            return String.Format("<a href=`#` class=`{4}` onClick=`return sinsClick({0}, {1}, {2});`>{3}</a>",
                (int)cmd, id1, id2, title, class2);
        }


        protected string renderLink(COMMAND cmd, string title, int id, string search)
        {
            // The search text is escaped for a single-quoted script string first and then
            // HTML-encoded for the attribute; when the attribute is read the HTML layer is undone,
            // which leaves a valid script literal.
            return String.Format("<a href=`#` onClick=`return sinsClickAndSearch({0}, {1}, 0, '{2}');`>{3}</a>",
                (int)cmd, id, encodeAttribute(encodeScriptString(search)), title);
        }


        private static string encodeAttribute(string text)
        {
            if (null == text)
                return text;
            // Null passes through. Backticks are encoded as well because every attribute in this
            // markup is delimited by backticks.
            return System.Net.WebUtility.HtmlEncode(text).Replace("`", "&#96;");
        }


        private static string encodeScriptString(string text)
        {
            if (null == text)
                return text;
            // Backslashes are doubled first so the backslashes added for quotes and line breaks
            // are not doubled again; e.g. it's becomes it\'s.
            return text.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"")
                .Replace("\r", "\\r").Replace("\n", "\\n");
        }


        protected string renderIcon(string name)
        {
            // When the storage returns no path, the icon renders as nothing and the two-argument
            // overload yields just the text.
            name = mgr.storage.getTempFileRelative(name, false);
            if (null == name)
                return "";
            return string.Format("<img src=`{0}` class=`icon`/>", name);
        }


        protected string renderIcon(string name, string text)
        {
            return String.Format("{0}{1}", renderIcon(name), text);
        }




        protected void renderNavigationTop(COMMAND cmd, ref int offset, int total)
        {
            // Same bar without a search value attached to the prev/next links.
            renderNavigationTop(cmd, ref offset, total, String.Empty);
        }




        /// <summary>
        /// offset is passed by ref: a non-positive value is written back to the caller as 0.
        /// Example with 18 per page: offset 36 and total 40 give page 3 of ceil(40/18)=3, and no
        /// next link since 36+18 is not below 40. A total of 0 still shows one page.
        /// </summary>
        protected void renderNavigationTop(COMMAND cmd, ref int offset, int total, string msg)
        {
            res.AppendLine("<table class=`navigationTop`><tr>");

            res.AppendLine("<td class=`left`>");
            if (offset > 0)
                res.Append(renderLink(cmd, Txt.get("vocabulary.navigation.prev"),
                    offset - entriesPerPage, msg));
            else
                offset = 0;
            res.AppendLine("</td>");

            int fromPage = offset / entriesPerPage + 1;
            int toPage = (int)Math.Ceiling((double) total / (double) entriesPerPage);
            if (toPage < 1)
                toPage = 1;
            // The page box passes the command, page size and page count to sinsPageKey so the
            // script can turn a typed page number into an offset.
            string input = String.Format("<input type=`text` size=`2` maxlength=`4` value=`{0}` " +
                "onFocus=`this.select();` onKeyDown=`sinsPageKey(this, event, {1}, {2}, {3});`/>",
                fromPage, (int)cmd, entriesPerPage, toPage);

            res.Append("<td class=`center`>");
            res.AppendFormat(Txt.get("vocabulary.navigation.page-num"), input, toPage);
            res.AppendLine("</td>");

            res.AppendLine("<td class=`right`>");
            if (offset + entriesPerPage < total)
                res.Append(renderLink(cmd, Txt.get("vocabulary.navigation.next"),
                    offset + entriesPerPage, msg));
            res.Append("</td>");

            res.Append("</tr></table>");
        }




        protected void renderNavigationBottom(int total)
        {
            // Shows only the total, with no prev or next cells.
            renderNavigationBottom(COMMAND.NOOP, 0, total);
        }




        /// <summary>
        /// Unlike the top bar, offset is a copy here, so clamping it does not reach the caller; the
        /// prev and next cells exist only when cmd is not NOOP.
        /// </summary>
        protected void renderNavigationBottom(COMMAND cmd, int offset, int total)
        {
            res.AppendLine("<table class=`navigationBottom`><tr>");

            if (cmd != COMMAND.NOOP)
            {
                res.AppendLine("<td class=`left`>");
                if (offset > 0)
                    res.Append(renderLink(cmd, Txt.get("vocabulary.navigation.prev"),
                        offset - entriesPerPage));
                else
                    offset = 0;
                res.AppendLine("</td>");
            }

            res.AppendLine("<td class=`center`>");
            // The localized format gets the total as its only argument.
            res.AppendFormat(Txt.get("vocabulary.info.total-phrases"), total);
            res.AppendLine("</td>");

            if (cmd != COMMAND.NOOP)
            {
                res.AppendLine("<td class=`right`>");
                if (offset + entriesPerPage < total)
                    res.Append(renderLink(cmd, Txt.get("vocabulary.navigation.next"),
                        offset + entriesPerPage));
                res.Append("</td>");
            }

            res.AppendLine("</tr></table>");
        }




        //
        // LEFT MENU:
        //




        private string renderMenuLeft()
        {
            // Clears res, so anything not yet taken from res is lost; finishRendering reads the
            // content first for this reason.
            res.Length = 0;
            res.Append("<table class=`menu` cellspacing=`2`><tr>");

            renderMenuItemCompact(COMMAND.BACK,    "gadgets/sins/menu_back.png",    Txt.get("vocabulary.menu.back"),   backEnabled);
            renderMenuItemCompact(COMMAND.FORWARD, "gadgets/sins/menu_forward.png", Txt.get("vocabulary.menu.forward"), forwardEnabled);

            // Full-screen mode adds spacer cells and replaces the search box with another spacer.
            if (Reg.personal.showFullScreen)
                res.Append("<td style=`width: 10%;`>&nbsp;</td>");

            // The entry for the view type that is rendering is shown as selected and not
            // clickable.
            renderMenuItem(COMMAND.CATEGORY_LAST, "gadgets/sins/menu_topics.png", Txt.get("vocabulary.menu.topics"), this is CategoryView);
            renderMenuItem(COMMAND.LEVEL_LAST,    "gadgets/sins/menu_levels.png", Txt.get("vocabulary.menu.levels"), this is LevelsView);
            // The exams entry appears only when at least one exam subset exists.
            if (getTotalExams() > 0)
                renderMenuItem(COMMAND.EXAM_LAST, "gadgets/sins/menu_exams.png", Txt.get("vocabulary.menu.exams"),  this is ExamsView);

            if (!Reg.personal.showFullScreen)
            {
                //Dictionary search
                res.Append("<td>&nbsp;</td>");
                res.Append("<td style=`text-align: right; padding: 0px;`>");
                res.AppendFormat("<form action=`#` onSubmit=`return sinsSearch({0});`>", (int)COMMAND.NOOP);
                // The box id matches focusElementId from finishRendering, so the page focuses it.
                res.AppendFormat("<input type=`text` name=`sinsPhrase` id=`sinsPhrase` size=`6` value=`{0}`/>",
                    encodeAttribute(lastSearch));
                res.Append("</form>");
                res.Append("</td>");
                res.AppendFormat("<td title=`{1}` class=`normal` onClick=`return sinsSearch({0});`>",
                    (int)COMMAND.NOOP, Txt.get("vocabulary.menu.search"));
                res.AppendFormat("<img src=`{0}`/>",
                    host.data.storage.getTempFileRelative("gadgets/sins/menu_search.png"));
                res.Append("</td>");
                res.Append("<td>&nbsp;</td>");
            }
            else
                res.Append("<td style=`width: 10%;`>&nbsp;</td>");


            // The pending count is formatted into the localized title.
            string title2 = String.Format(Txt.get("vocabulary.menu.pending"), getTotalPending());
            renderMenuItem(COMMAND.PENDING_SHOW, "gadgets/sins/menu_queue.png",  title2, this is PendingView);
            renderMenuItemCompact(COMMAND.EXIT, "gadgets/sins/menu_exit.png",    Txt.get("vocabulary.menu.exit"), true /*allways enabled*/);

            res.AppendLine("</tr></table>");

            return res.ToString();
        }




        /// <summary>
        /// A selected item has no onClick and uses the _on image variant; a null title leaves a
        /// leading space and no text.
        /// </summary>
        private void renderMenuItem(COMMAND cmd, string img, string title, bool selected)
        {
            if (selected)
            {
                res.Append("<td class=`selected`>");
                img = img.Replace(".png", "_on.png");
            }
            else
                res.AppendFormat("<td class=`normal` onClick=`return sinsClick({0}, 0);`>", (int) cmd);
            if (null == title)
                res.Append("&nbsp;");
            res.AppendFormat("<img src=`{0}`/>",
                host.data.storage.getTempFileRelative(img));
            res.Append("&nbsp;");
            if (null != title)
                res.Append(title);
            res.Append("</td>");
        }


        /// <summary>
        /// Always clickable variant with no selected state.
        /// </summary>
        private void renderMenuItem(COMMAND cmd, string img, string title)
        {
            res.AppendFormat("<td class=`normal` onClick=`return sinsClick({0}, 0);`>", (int)cmd);
            if (null == title)
                res.Append("&nbsp;");
            res.AppendFormat("<img src=`{0}`/>",
                host.data.storage.getTempFileRelative(img));
            res.Append("&nbsp;");
            if (null != title)
                res.Append(title);
            res.Append("</td>");
        }


        /// <summary>
        /// The title becomes a tooltip. An enabled item is clickable and switches to the _on image;
        /// a disabled one keeps the base image and has no handler or class. Here _on means enabled,
        /// while in renderMenuItem it means selected.
        /// </summary>
        private void renderMenuItemCompact(COMMAND cmd, string img, string title, bool enabled)
        {
            res.AppendFormat("<td title=`{0}` ", title);
            if (enabled)
            {
                res.AppendFormat("class=`normal` onClick=`return sinsClick({0}, 0);`", (int)cmd);
                img = img.Replace(".png", "_on.png");
            }
            res.Append(">&nbsp;");
            res.AppendFormat("<img src=`{0}`/>",
                host.data.storage.getTempFileRelative(img));
            res.Append("&nbsp;");
            res.Append("</td>");
        }


        private int getMenuHeight()
        {
            return 40;
        }

        //
        // HELPERS:
        //

        protected string getOrderBy()
        {
            // Returns a fragment for a query that aliases the items table as I, with a trailing
            // space for appending; Frequency is the tiebreaker, and an unrecognized value falls
            // back to frequency order.
            switch (order)
            {
                case COURSE_SORTING.FREQUENCY: return "ORDER BY I.Frequency ";
                case COURSE_SORTING.ALPHABETICALLY: return "ORDER BY I.Keywords2 COLLATE NOCASE, I.Frequency ";
                case COURSE_SORTING.CATEGORY: return "ORDER BY I.ParentId, I.Frequency ";
            }
            return "ORDER BY I.Frequency ";
        }




		protected int getTotalPending()
		{
            // Counts presentation item rows in vocabulary courses for the taught language that are
            // untouched or dismissed and have a pending date set; a result of 0 is cached like any
            // other.
            if (totalQueued < 0) //Cached result
            {
                SQLite db = SQLite.getInstance();
                db.prepareQuery(@"SELECT COUNT(*) FROM Items I, Courses C WHERE" +
                    " I.CourseId = C.Id AND C.Type = $ctype AND I.Type = $itype AND I.Subtype = $subtype AND" +
                    " I.Status IN ($stat1, $stat2) AND C.LangTaught = $lang AND I.PendingDate NOTNULL");

                db.addParam("itype", ITEM_TYPE.PRESENTATION);
                db.addParam("subtype", (int)PRESENTATION_TYPE.ITEM_ROW);
                db.addParam("stat1", ITEM_STATUS.UNTOUCHED);
                db.addParam("stat2", ITEM_STATUS.DISMISSED);
                db.addParam("ctype", COURSE_TYPE.VOCABULARY);
                db.addParam("lang", mgr.course.languageTaught);

                totalQueued = db.executeInt();
            }
            return totalQueued;
        }


        protected int getTotalExams()
        {
            // Counts distinct exam subset numbers across vocabulary courses for the taught
            // language; the menu uses it to decide whether to show the exams entry.
            if (totalExams < 0) //Cached result
            {
                SQLite db = SQLite.getInstance();
                db.prepareQuery("SELECT COUNT(DISTINCT SubsetNum) FROM Subsets S, Courses C" +
                    " WHERE S.CourseId = C.Id AND C.Type = $ctype AND C.LangTaught = $lang" +
                    " ORDER BY Name");

                db.addParam("ctype", COURSE_TYPE.VOCABULARY);
                db.addParam("lang", mgr.course.languageTaught);
                totalExams = db.executeInt();
            }
            return totalExams;
        }


        // IDisposable implementation:

        public void Dispose()
        {
            // Standard dispose pattern: the work goes to the virtual overload, and finalization is
            // suppressed since there is nothing left for it to do.
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Does nothing here; it exists so subclasses have a hook to extend.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Anyone interested can override with Dispose logic
            // And remember to call 'base.Dispose(disposing)'
        }
    }
}
