/*
 * Lists phrases marked pending and sets or clears their pending date. executeCommand renders on
 * the show and sorting commands. The add and remove commands update the Items table, rewrite cmd
 * to a show command and return false, so the caller receives the next command through the ref
 * parameter. Batch commands carry "courseId_pageNum" pairs in phrase, which splitArgs groups by
 * course into dict before one update per course. Every page list passes through sanitizeIdList
 * before it is spliced into SQL text.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.data.learn.items;
using DORDANOR.visualize;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.controllers.views
{
    public class PendingView : AbstractView
    {
        private string[] separator1 = new string[] { "," };
        private string[] separator2 = new string[] { "_" };
        /// <summary>
        /// Course id text mapped to its page numbers, refilled by each splitArgs call.
        /// </summary>
        private Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();


        public PendingView(LearnManager mgr, IComponentHost host)
            : base(mgr, host)
        {
        }



        public override bool executeCommand(ref COMMAND cmd, ref int arg1, ref int arg2, string phrase, out VisualizerData vd)
        {
            vd = null;

            switch (cmd)
            {
                case COMMAND.PENDING_SHOW:
                    lastOffset = arg1;
                    vd = render(arg1);
                    return true;

                case COMMAND.PENDING_SORTING:
                    order = (COURSE_SORTING)arg1;
                    vd = render(0);
                    return true;

                // Single item: arg1 is the page number and arg2 the course id.
                case COMMAND.ADD_PENDING:
                    addPending(arg1, arg2);
                    cmd = COMMAND.PHRASE_SHOW;
                    return false;

                // Example: phrase "5_12,5_13,9_7" leads to two updates, pages "12,13" in course 5
                // and page "7" in course 9.
                case COMMAND.ADD_PENDING_LIST:
                    Txt.Busy(true);
                    splitArgs(phrase);

                    foreach (KeyValuePair<string, List<string>> pair in dict)
                    {
                        // arg2 is reused to hold the parsed course id; groups whose key is not an
                        // integer are skipped.
                        if (!int.TryParse(pair.Key, out arg2))
                        {
                            continue;
                        }

                        phrase = string.Join(",", pair.Value.ToArray());
                        addPending(phrase, arg2);
                    }

                    cmd = COMMAND.PENDING_SHOW;
                    Txt.Busy(false);
                    return false;

                case COMMAND.REMOVE_PENDING:
                    removePending(arg1, arg2);
                    cmd = COMMAND.PHRASE_SHOW;
                    return false;

                case COMMAND.REMOVE_PENDING_LIST:
                    Txt.Busy(true);
                    splitArgs(phrase);

                    foreach (KeyValuePair<string, List<string>> pair in dict)
                    {
                        if (!int.TryParse(pair.Key, out arg2))
                        {
                            continue;
                        }

                        phrase = string.Join(",", pair.Value.ToArray());
                        removePending(phrase, arg2);
                    }

                    cmd = COMMAND.PENDING_SHOW;
                    Txt.Busy(false);
                    return false;
            }

            return false;
        }



        private void splitArgs(string args)
        {
            // Cleared first so entries from a previous batch do not carry over.
            dict.Clear();
            string[] ids = args.Split(separator1, System.StringSplitOptions.RemoveEmptyEntries);
            string[] kv;

            foreach (string id in ids)
            {
                kv = id.Split(separator2, System.StringSplitOptions.RemoveEmptyEntries);

                // Pieces without a second underscore-separated part are dropped, and parts after
                // the second are ignored, so "5_12_x" adds 12 to course 5.
                if (kv.Length < 2)
                {
                    continue;
                }

                if (!dict.ContainsKey(kv[0]))
                {
                    dict.Add(kv[0], new List<string>());
                }

                dict[kv[0]].Add(kv[1]);
            }
        }



        /// <summary>
        /// Keeps only comma-separated entries that parse as integers, written back in plain form: "
        /// 12, x,007" becomes "12,7". A null input gives an empty string.
        /// </summary>
        private string sanitizeIdList(string ids)
        {
            List<string> list = new List<string>();

            if (ids == null)
                return string.Empty;

            int num;
            foreach (string id in ids.Split(separator1, System.StringSplitOptions.RemoveEmptyEntries))
            {
                if (int.TryParse(id.Trim(), out num))
                    list.Add(num.ToString());
            }

            return string.Join(",", list.ToArray());
        }



        private VisualizerData render(int offset)
        {
            res.Length = 0;
            res.AppendFormat("<p><strong>{0}:</strong></p>", Txt.get("vocabulary.info.pending-phrases"));

            int total = getTotalPending();

            // Top navigation appears only when getTotalPending reports rows.
            if (total > 0)
                renderNavigationTop(COMMAND.PENDING_SHOW, ref offset, total);

            int rendered = 0;
            SQLite sql = SQLite.getInstance();

            // Selects presentation items of subtype 1000 in vocabulary courses of the taught
            // language that are pending themselves or have a pending child. I3 is an inner join,
            // so an item appears only if it has at least one child row, and DISTINCT collapses the
            // repeats that several children produce.
            sql.prepareQuery("SELECT DISTINCT I.PageNum, I.Keywords, I.PartOfSpeech, I.Status, I.Frequency, " +
                "I2.PageNum, I2.Name, C.Id, C.Title FROM Items I, Courses C, Items I2, Items I3 WHERE " +
                "I.CourseId = C.Id AND C.Type = $ctype AND I.Type = $itype AND I.Subtype = $subtype AND " +
                "C.LangTaught = $lang AND I2.CourseId = I.CourseId AND I2.PageNum = I.ParentId AND " +
                "I3.CourseId = I.CourseId AND I3.ParentId = I.PageNum AND " +
                "(I.PendingDate NOTNULL OR I3.PendingDate NOTNULL) " +
                getOrderBy() + "LIMIT $limit OFFSET $offset");

            sql.addParam("itype", ITEM_TYPE.PRESENTATION);
            sql.addParam("subtype", 1000);
            sql.addParam("ctype", COURSE_TYPE.VOCABULARY);
            sql.addParam("lang", mgr.course.languageTaught);
            sql.addParam("limit", entriesPerPage);
            sql.addParam("offset", offset);

            using (SQLiteDataReader rdr = sql.executeReader())
                rendered = renderPhrasesFromReader(rdr, null, COMMAND.PENDING_SORTING, 0);

            // When no row was rendered, the empty message replaces the bottom navigation and list
            // options.
            if (rendered <= 0)
                res.AppendFormat("<p><em>{0}</em></p>", Txt.get("vocabulary.info.empty-pending"));
            else
            {
                renderNavigationBottom(COMMAND.PENDING_SHOW, offset, total);
                renderPhraseListOptions(true);
            }

            return finishRendering();
        }



        private void addPending(int pageNum, int courseId)
        {
            addPending(pageNum.ToString(), courseId);
        }



        private void addPending(string pageNum, int courseId)
        {
            // note that for 'under consideration' items it's possible to add subitems as pending
            StringBuilder glist = new StringBuilder();
            // The subtype list starts with 1000 and adds each enabled subtype: enabled [3, 7]
            // gives "1000,3,7".
            glist.Append(1000);

            List<int> enabled = mgr.memoCourse.getEnabledSubtypes();

            foreach (int num in enabled)
                glist.AppendFormat(",{0}", num);

            pageNum = sanitizeIdList(pageNum);

            SQLite sql = SQLite.getInstance();

            // Stamps the current time on the listed items and their direct children, but only on
            // rows of the listed subtypes that are still UNTOUCHED.
            sql.prepareQuery("UPDATE Items SET PendingDate = $date WHERE CourseId = $cid AND " +
                "(PageNum IN (" + pageNum + ") OR ParentId IN (" + pageNum + ")) AND Subtype IN (" +
                glist.ToString() + ") AND Status = $stat ");

            sql.addParam("date", System.DateTime.Now);
            sql.addParam("cid", courseId);
            sql.addParam("stat", ITEM_STATUS.UNTOUCHED);

            sql.executeNonQuery();
            // After the write, the memo item cache is reset and totalQueued is set to -1, the same
            // as in removePending.
            mgr.memoCourse.resetMemoItemCache();
            totalQueued = -1;
        }



        private void removePending(int pageNum, int courseId)
        {
            removePending(pageNum.ToString(), courseId);
        }



        private void removePending(string pageNum, int courseId)
        {
            pageNum = sanitizeIdList(pageNum);

            SQLite sql = SQLite.getInstance();

            // Clears the date on the listed items and their direct children whatever their subtype
            // or status, unlike addPending.
            sql.prepareQuery("UPDATE Items SET PendingDate = $date WHERE CourseId = $cid AND " +
              "(PageNum IN (" + pageNum + ") OR ParentId IN (" + pageNum + "))");

            sql.addParam("cid", courseId);
            sql.addParam("date", null);

            sql.executeNonQuery();
            mgr.memoCourse.resetMemoItemCache();
            totalQueued = -1;
        }
    }
}
