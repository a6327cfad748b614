/*
 * Shows the vocabulary phrases of one exam subset as a paged, sortable HTML list, with a drop-down
 * for choosing the subset. executeCommand maps each exam command onto the exam, sort order and
 * offset fields and then calls render. render reloads the subset names whenever the memo course id
 * differs from lastCourseId, writes the selector and navigation, and queries one page of phrases.
 * getTotal must run whenever exam changes so the navigation gets the matching count; getExamNames
 * calls it itself after possibly picking an exam.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.visualize;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.controllers.views
{
    public class ExamsView : AbstractView
    {
        /// <summary>
        /// Subset number of the chosen exam; 0 or less means none is chosen yet, and getExamNames
        /// then takes the subset of the first row it reads.
        /// </summary>
        private int exam = 0;

        /// <summary>
        /// Subset number to name, rebuilt by getExamNames whenever the memo course changes.
        /// </summary>
        private Dictionary<int, string> examNames;

        /// <summary>
        /// Memo course id the names were loaded for; starting at 0, the first render loads them
        /// unless the course id is itself 0.
        /// </summary>
        private int lastCourseId = 0;

        /// <summary>
        /// Row count for the current exam, handed to both navigation renderers to size the pages.
        /// </summary>
        private int total;



        public ExamsView(LearnManager mgr, IComponentHost host)
            : base(mgr, host)
        {
        }



        public override bool executeCommand(ref COMMAND cmd, ref int arg1, ref int arg2, string phrase, out VisualizerData vd)
        {
            vd = null;

            // Each handled command returns true with the rendered page; any other command leaves
            // vd null and returns false.
            switch (cmd)
            {
                case COMMAND.EXAM_SHOW:
                    lastOffset = arg1;
                    vd = render(arg1);
                    return true;
                case COMMAND.EXAM_CHANGE:
                    exam = arg1;
                    // The drop-down sends -1 as arg2, so picking an exam there keeps the current
                    // sorting; a non-negative arg2 also sets it.
                    if (arg2 >= 0)
                        order = (COURSE_SORTING)arg2;
                    getTotal();
                    vd = render(0);
                    return true;
                case COMMAND.EXAM_LAST:
                    vd = render(lastOffset);
                    return true;
                // A new sorting restarts at offset 0 rather than at the remembered offset.
                case COMMAND.EXAM_SORTING:
                    order = (COURSE_SORTING)arg1;
                    vd = render(0);
                    return true;
            }

            return false;
        }



        private VisualizerData render(int offset)
        {
            // res is reused across renders, so it is emptied first.
            res.Length = 0;

            if (lastCourseId != mgr.memoCourse.id)
                getExamNames();

            res.AppendFormat("<p><strong>{0}: ", Txt.get("vocabulary.info.exam-phrases"));
            res.AppendFormat("<select name=`examsCombo` onChange=`sinsClick({0}, examsCombo.value, -1)`>", (int)COMMAND.EXAM_CHANGE);

            string abbr;
            foreach (KeyValuePair<int, string> pair in examNames)
            {
                abbr = pair.Key == exam ? "selected=`selected`" : "";
                res.AppendFormat("<option value=`{0}` {2}>{1}</option>", pair.Key, pair.Value, abbr);
            }

            res.AppendLine("</select></strong></p>");

            // offset is passed by reference, so the query and the bottom navigation use whatever
            // value renderNavigationTop leaves in it.
            renderNavigationTop(COMMAND.EXAM_SHOW, ref offset, total);

            SQLite sql = SQLite.getInstance();

            // Joins each presentation item of subtype 1000 in the chosen subset to its parent item
            // I2 (I2.PageNum = I.ParentId) to get the parent's page and name. Only vocabulary
            // courses in the taught language count, and getOrderBy is spliced in before the paging
            // clause.
            sql.prepareQuery("SELECT I.PageNum, I.Keywords, I.PartOfSpeech, I.Status, I.Frequency, I2.PageNum, " +
                "I2.Name, C.Id, C.Title FROM Items I, ItemSubsets S, Courses C, Items I2 WHERE " +
                "I.CourseId = C.Id AND C.Type = $ctype AND C.LangTaught = $lang AND " +
                "S.CourseId = I.CourseId AND I.Type = $itype AND I.Subtype = $subtype AND " +
                "I.PageNum = S.PageNum AND S.SubsetNum = $sid AND " +
                "I2.CourseId = I.CourseId AND I2.PageNum = I.ParentId " +
                getOrderBy() + "LIMIT $limit OFFSET $offset");

            sql.addParam("ctype", COURSE_TYPE.VOCABULARY);
            sql.addParam("lang", mgr.course.languageTaught);
            sql.addParam("sid", exam);
            sql.addParam("itype", ITEM_TYPE.PRESENTATION);
            sql.addParam("subtype", 1000);
            sql.addParam("limit", entriesPerPage);
            sql.addParam("offset", offset);

            using (SQLiteDataReader rdr = sql.executeReader())
                renderPhrasesFromReader(rdr, null, COMMAND.EXAM_SORTING, 0);

            renderNavigationBottom(COMMAND.EXAM_SHOW, offset, total);
            renderPhraseListOptions(false);

            return finishRendering();
        }



        private void getExamNames()
        {
            SQLite sql = SQLite.getInstance();
            examNames = new Dictionary<int, string>();

            sql.prepareQuery("SELECT DISTINCT SubsetNum, Name FROM Subsets S, Courses C WHERE " +
                "S.CourseId = C.Id AND C.Type = $ctype AND C.LangTaught = $lang ORDER BY Name");

            sql.addParam("ctype", COURSE_TYPE.VOCABULARY);
            sql.addParam("lang", mgr.course.languageTaught);

            using (SQLiteDataReader rdr = sql.executeReader())
            {
                while (rdr.Read())
                {
                    int num = rdr.GetInt32(0);

                    // DISTINCT applies to number and name together, so one number can arrive with
                    // several names; only the first in name order is kept, e.g. rows (3, "A") and
                    // (3, "B") leave 3 → "A".
                    if (!examNames.ContainsKey(num))
                        examNames.Add(num, rdr.GetString(1));

                    // With no exam chosen, the subset of the alphabetically first name becomes
                    // current.
                    if (exam <= 0)
                        exam = rdr.GetInt32(0);
                }
            }

            // Recounts for the exam that may just have been picked above.
            getTotal();
            lastCourseId = mgr.memoCourse.id;
        }


        private void getTotal()
        {
            SQLite sql = SQLite.getInstance();

            // Same filters as the page query in render, but without the join to the parent item.
            sql.prepareQuery("SELECT COUNT(*) FROM Items I, ItemSubsets S, Courses C WHERE " +
                "I.CourseId = C.Id AND C.Type = $ctype AND C.LangTaught = $lang AND " +
                "S.CourseId = I.CourseId AND I.Type = $itype AND I.Subtype = $subtype AND " +
                "I.PageNum = S.PageNum AND S.SubsetNum = $sid");

            sql.addParam("ctype", COURSE_TYPE.VOCABULARY);
            sql.addParam("lang", mgr.course.languageTaught);
            sql.addParam("sid", exam);
            sql.addParam("itype", ITEM_TYPE.PRESENTATION);
            sql.addParam("subtype", 1000);

            total = sql.executeInt();
        }
    }
}
