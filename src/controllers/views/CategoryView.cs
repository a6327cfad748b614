/*
 * Renders one page of a vocabulary category browser as HTML. The page has a breadcrumb trail from
 * the top category down to the current one, a numbered list of subcategories with phrase totals,
 * and a paged list of the phrases whose parent is the current category. executeCommand keeps
 * categId, order and lastOffset between calls, and each command it handles rebuilds the whole page
 * through render. All queries go through the shared SQLite instance. Three commands are prepared
 * once in the constructor and rebound with setCommand and addParam before each use, and Dispose
 * releases them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data;

using DORDANOR.visualize;
using DORDANOR.visualize.components.framework;

using DORDANOR.controllers;
using DORDANOR.controllers.views;

using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.database;
using DORDANOR.data.learn;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.plan;
using DORDANOR.data.task;
using items = DORDANOR.data.course.items;

namespace DORDANOR.controllers.views
{
    /// <summary>
    /// Holds the current category id between commands, so the phrase list, paging and breadcrumbs
    /// all refer to the category last chosen with CATEGORY_CHANGE.
    /// </summary>
    public class CategoryView : AbstractView
    {
        /// <summary>
        /// Zero serves two roles: it is the root category id, where the breadcrumb walk stops, and
        /// it is also passed to render as the first-page offset.
        /// </summary>
        public const int TOP_CATEGORY = 0;
        /// <summary>
        /// Ancestor names in the breadcrumb trail are cut to this many characters by
        /// Txt.getFirstNChars. The current category's own name is shown in full.
        /// </summary>
        private const int BREADCRUMBS_MAX_LENGTH = 24;

        private int categId;

        /// <summary>
        /// Counts the subtype 1000 items whose ParentId equals $parent. render uses it for paging
        /// and countPhrases uses it for totals.
        /// </summary>
        private SQLiteCommand cmdCount1;
        /// <summary>
        /// Lists the distinct PageNum values of subtype 0 items under $parent, which countPhrases
        /// descends into.
        /// </summary>
        private SQLiteCommand cmdCount2;
        /// <summary>
        /// Looks up an item by its PageNum and returns its ParentId and Name, so renderBreadCrumbs
        /// can climb one level at a time.
        /// </summary>
        private SQLiteCommand cmdBread;

        public CategoryView(LearnManager mgr, IComponentHost host)
            : base(mgr, host)
        {
            // A new view starts at the root category, sorted alphabetically, before any command
            // arrives.
            order = COURSE_SORTING.ALPHABETICALLY;
            categId = TOP_CATEGORY;
            PrepareQueries();
        }

        /// <summary>
        /// Called only from the constructor, so each command object is reused for the lifetime of
        /// the view.
        /// </summary>
        private void PrepareQueries()
        {
            SQLite db = SQLite.getInstance();
            cmdCount1 = db.prepareQuery("SELECT COUNT(*) FROM Items I, Courses C WHERE C.Id = I.CourseId AND C.Type = $ctype AND C.LangTaught = $lang AND I.ParentId = $parent AND I.Type = $itype AND I.Subtype = $subtype ");
            cmdCount2 = db.prepareQuery("SELECT DISTINCT I.PageNum FROM Items I, Courses C WHERE C.Id = I.CourseId AND C.Type = $ctype AND C.LangTaught = $lang AND I.ParentId = $parent AND I.Type = $itype AND I.Subtype = $subtype ");
            cmdBread = db.prepareQuery("SELECT I.ParentId, I.Name FROM Items I, Courses C WHERE C.Id = I.CourseId AND C.Type = $ctype AND C.LangTaught = $lang AND I.PageNum = $pid AND I.Type = $itype AND I.Subtype = $subtype ");
        }

        public override bool executeCommand(ref COMMAND cmd, ref int arg1, ref int arg2, string phrase, out VisualizerData vd)
        {
            // Any command not handled below returns false and leaves vd null.
            vd = null;

            switch (cmd)
            {
                case COMMAND.CATEGORY_SHOW:
                    // The offset is remembered so that CATEGORY_LAST can redraw the same page
                    // later.
                    lastOffset = arg1;
                    vd = render(arg1);
                    return true;
                case COMMAND.CATEGORY_CHANGE:
                    categId = arg1;
                    // A negative arg2 keeps the current sort order. The breadcrumb and subcategory
                    // links pass -1 here, so moving between categories keeps the sorting.
                    if (arg2 >= 0)
                        order = (COURSE_SORTING)arg2;
                    // Changing category always restarts at offset 0, because the old offset
                    // belongs to a different phrase list.
                    vd = render(TOP_CATEGORY);
                    return true;
                case COMMAND.CATEGORY_LAST:
                    vd = render(lastOffset);
                    return true;
                case COMMAND.CATEGORY_SORTING:
                    order = (COURSE_SORTING)arg1;
                    // A new sort order also goes back to the first page, since the rows at the old
                    // offset no longer match.
                    vd = render(TOP_CATEGORY);
                    return true;
            }

            return false;
        }

        private VisualizerData render(int offset)
        {
            // res is reused across renders, so it is cleared first. Otherwise output from the
            // previous page would be kept.
            res.Length = 0;

            renderBreadCrumbs();

            int count1, count2;
            bool first = true;

            SQLite db = SQLite.getInstance();
            // This ad hoc query lists the subcategories of categId, ordered by PageNum, as links
            // that make that PageNum the new categId.
            db.prepareQuery("SELECT DISTINCT I.PageNum, I.Name "
                + "FROM Items I, Courses C "
                + "WHERE C.Id = I.CourseId AND C.Type = $ctype AND C.LangTaught = $lang "
                + "AND I.ParentId = $parent AND I.Type = $itype AND I.Subtype = $subtype "
                + "AND I.Disabled "
                + "ORDER BY I.PageNum");
            db.addParam("ctype", COURSE_TYPE.VOCABULARY);
            db.addParam("lang", mgr.course.languageTaught);
            db.addParam("parent", categId);
            db.addParam("itype", items.ITEM_TYPE.PRESENTATION);
            db.addParam("subtype", 0);

            using (SQLiteDataReader reader = db.executeReader())
            {
                while (reader.Read())
                {
                    // The heading and <ol> are written only when the first row arrives, so a
                    // category with no subcategories produces no empty list.
                    if (first)
                    {
                        res.AppendFormat("<p>{0}:</p>", Txt.get("vocabulary.info.select-category"));
                        res.AppendLine("<ol>");
                        first = false;
                    }
                    res.Append("<li>");

                    int pid = reader.GetInt32(0);
                    res.Append(renderLink(COMMAND.CATEGORY_CHANGE, reader.GetString(1), pid, -1));

                    count1 = 0;
                    // The figure shown beside a subcategory includes all of its descendants. For
                    // example, 2 direct phrases plus a child holding 3 shows 5. Zero is not shown.
                    countPhrases(pid, ref count1);
                    if (count1 > 0)
                        res.AppendFormat(" <em>{0}</em>", count1);

                    res.AppendLine("</li>");
                }
            }

            if (!first)
                res.AppendLine("</ol>");

            // count1 is the number of phrases directly in the current category and is what the
            // paging navigation uses.
            count1 = 0;
            count2 = 0;
            db.setCommand(this.cmdCount1);
            db.addParam("ctype", COURSE_TYPE.VOCABULARY);
            db.addParam("lang", mgr.course.languageTaught);
            db.addParam("parent", categId);
            db.addParam("itype", items.ITEM_TYPE.PRESENTATION);
            db.addParam("subtype", 1000);
            count1 = db.executeInt();

            // The second join to Items as I2 fetches each phrase's parent item, matched by course
            // and PageNum, for the parent's PageNum and name. C supplies the source course id and
            // title.
            db.prepareQuery("SELECT I.PageNum, I.Keywords, I.PartOfSpeech, I.Status, I.Frequency, I2.PageNum, I2.Name, "//I2 is parent of I, C is where the entry comes from
                + "C.Id, C.Title "
                + "FROM Items I, Items I2, Courses C "
                + "WHERE C.Id = I.CourseId AND C.Type = $ctype AND C.LangTaught = $lang "
                + "AND I.ParentId = $parent AND I.Type = $itype AND I.Subtype = $subtype "
                + "AND I2.CourseId = I.CourseId AND I2.PageNum = I.ParentId "
                + getOrderBy() + "LIMIT $limit OFFSET $offset");
            db.addParam("ctype", COURSE_TYPE.VOCABULARY);
            db.addParam("lang", mgr.course.languageTaught);
            db.addParam("parent", categId);
            db.addParam("itype", items.ITEM_TYPE.PRESENTATION);
            db.addParam("subtype", 1000);
            // The page size is entriesPerPage starting at offset. For example, offset 40 with 20
            // per page returns phrases 41 to 60 in getOrderBy order.
            db.addParam("limit", entriesPerPage);
            db.addParam("offset", offset);
            
            using (SQLiteDataReader reader = db.executeReader())
            {
                // The top navigation appears only when this page has rows. An offset past the end
                // therefore shows no top navigation and no phrases.
                if (reader.HasRows)
                {
                    renderNavigationTop(COMMAND.CATEGORY_SHOW, ref offset, count1);
                    count2 = renderPhrasesFromReader(reader, null, COMMAND.CATEGORY_SORTING, categId);
                }
            }

            // The bottom navigation is always given the full direct count, even when the page is
            // empty.
            renderNavigationBottom(count1);
            // The list options are shown only when renderPhrasesFromReader reports that it
            // rendered at least one phrase.
            if (count2 > 0)
                renderPhraseListOptions(false);

            return finishRendering();
        }

        /// <summary>
        /// Adds to ile the number of phrases under parentId at every depth. It does this by
        /// counting direct phrases with cmdCount1 and then calling itself for each child PageNum
        /// found by cmdCount2.
        /// </summary>
        private void countPhrases(int parentId, ref int ile)
        {
            SQLite db = SQLite.getInstance();

            db.setCommand(this.cmdCount1);
            db.addParam("ctype", COURSE_TYPE.VOCABULARY);
            db.addParam("lang", mgr.course.languageTaught);
            db.addParam("parent", parentId);
            db.addParam("itype", items.ITEM_TYPE.PRESENTATION);
            db.addParam("subtype", 1000);
            ile += db.executeInt();

            db.setCommand(this.cmdCount2);
            db.addParam("ctype", COURSE_TYPE.VOCABULARY);
            db.addParam("lang", mgr.course.languageTaught);
            db.addParam("parent", parentId);
            db.addParam("itype", items.ITEM_TYPE.PRESENTATION);
            db.addParam("subtype", 0);
            // The child ids are read into a list and the reader is closed before recursing,
            // because each recursive call rebinds the same shared commands.
            List<int> ids = new List<int>();
            using (SQLiteDataReader reader = db.executeReader())
                while (reader.Read())
                    ids.Add(reader.GetInt32(0));

            foreach (int pid in ids)
                countPhrases(pid, ref ile);
        }

        /// <summary>
        /// Builds the trail backwards. It starts at categId, inserts each name in front of the text
        /// built so far, then moves to that item's ParentId. The root link is added last, at the
        /// very front.
        /// </summary>
        protected void renderBreadCrumbs()
        {
            this.buf.Length = 0;
            this.buf.Append("<p>");
            int pid = categId;

            SQLite db = SQLite.getInstance();
            db.setCommand(this.cmdBread);
            db.addParam("ctype", COURSE_TYPE.VOCABULARY);
            db.addParam("lang", mgr.course.languageTaught);
            db.addParam("itype", items.ITEM_TYPE.PRESENTATION);
            db.addParam("subtype", 0);            
            // The walk stops at parent 0 or when no matching item is found. For example, category
            // 7 under 3 under the root reads as root, then 3, then 7 in bold.
            while (pid != 0)
            {
                db.addParam("pid", pid);
                using (SQLiteDataReader reader = db.executeReader())
                {
                    if (reader.Read())
                    {
                        // Only the current category is plain bold text. Its ancestors become
                        // truncated links that switch to them.
                        if (pid == categId)
                            buf.Insert(0, String.Format(" / <strong>{0}</strong>", reader.GetString(1)));
                        else
                            buf.Insert(0, String.Format(" / {0}", renderLink(COMMAND.CATEGORY_CHANGE,
                                Txt.getFirstNChars(reader.GetString(1), BREADCRUMBS_MAX_LENGTH),
                                pid, -1)));
                        pid = reader.GetInt32(0);
                    }
                    else
                        break;
                }
            }
            // At the root, the all-categories label is bold text rather than a link, since it is
            // already the current page.
            if (categId == TOP_CATEGORY)
                this.buf.Insert(0, String.Format("<strong>{0}</strong>", Txt.get("vocabulary.info.all-categories")));
            else
                this.buf.Insert(0, renderLink(COMMAND.CATEGORY_CHANGE, Txt.getFirstNChars(Txt.get("vocabulary.info.all-categories"), BREADCRUMBS_MAX_LENGTH), TOP_CATEGORY, -1));

            this.buf.Append("</p>");
            res.Append(this.buf);
        }

        /// <summary>
        /// Each prepared command is disposed and set to null, so a second call finds nothing left
        /// to release.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.cmdCount1 != null)
                {
                    this.cmdCount1.Dispose();
                    this.cmdCount1 = null;
                }
                if (this.cmdCount2 != null)
                {
                    this.cmdCount2.Dispose();
                    this.cmdCount2 = null;
                }
                if (this.cmdBread != null)
                {
                    this.cmdBread.Dispose();
                    this.cmdBread = null;
                }
            }
        }

    }
}
