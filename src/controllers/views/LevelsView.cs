/*
 * Shows a paged list of phrase items for one vocabulary course, picked from a drop-down of the
 * courses in the language currently taught. executeCommand maps four commands onto render, which
 * builds HTML in the inherited res buffer: the course selector, top navigation, one page of rows
 * from the Items table, bottom navigation and list options. getLevelNames loads the course list
 * and, through getTotal, the item count. render reloads them only when the selected course differs
 * from the one last loaded. The fields level, lastCourseId, lastLang and total carry that state
 * from one command to the next.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.visualize;
using DORDANOR.visualize.components;
using DORDANOR.visualize.components.framework;
using DORDANOR.visualize.components.table;

namespace DORDANOR.controllers.views
{
    public class LevelsView : AbstractView
    {
        // Input data
        private int level;

        // generated data
        private Dictionary<int, string> levelNames;
        /// <summary>
        /// Course id for which levelNames and total were last loaded; the -1 set in the constructor
        /// forces a load on the first render.
        /// </summary>
        private int lastCourseId;
        /// <summary>
        /// Taught language at the last load; render compares it with mgr.course.languageTaught to
        /// drop the selection after a language switch.
        /// </summary>
        private int lastLang;
        /// <summary>
        /// Number of matching items for the selected course, passed to both navigation bars for
        /// paging.
        /// </summary>
        private int total;

        // constructor
        public LevelsView(LearnManager mgr, IComponentHost host)
            : base(mgr, host)
        {
            // -1 means no course chosen yet, so render falls back to mgr.memoCourse.id.
            level = -1;
            lastCourseId = -1;
        }

        /// <summary>
        /// Returns false with vd null for any command it does not handle; the ref arguments are
        /// read but not changed here.
        /// </summary>
        public override bool executeCommand(ref COMMAND cmd, ref int arg1, ref int arg2, string phrase, out VisualizerData vd)
        {
            vd = null;

            switch (cmd)
            {
                case COMMAND.LEVEL_SHOW:
                    // Remembers the page offset so LEVEL_LAST can show the same page again.
                    lastOffset = arg1;
                    vd = render(arg1);
                    break;
                case COMMAND.LEVEL_CHANGE:
                    level = arg1;
                    // The select's onChange sends -1 as arg2, so a course change from the
                    // drop-down keeps the current sort order.
                    if (arg2 >= 0) order = (COURSE_SORTING)arg2;
                    // The count is refreshed for the new course, and paging restarts at offset 0.
                    getTotal();
                    vd = render(0);
                    break;
                case COMMAND.LEVEL_LAST:
                    vd = render(lastOffset);
                    break;
                case COMMAND.LEVEL_SORTING:
                    // Only the order changes, so total stays valid, but the view goes back to the
                    // first page.
                    order = (COURSE_SORTING)arg1;
                    vd = render(0);
                    break;
                default:
                    return false;
            }

            return true;
        }

        // different rendering methods
        private VisualizerData render(int offset)
        {
            // Empties the shared buffer so each render starts a fresh page.
            res.Length = 0;

            // After a language switch the old course id is dropped; the memo course is used
            // instead, and the list reloads when that id differs from lastCourseId.
            if (lastLang != mgr.course.languageTaught)
            {
                level = -1;
            }
            if (level == -1) level = mgr.memoCourse.id;

            // getLevelNames also sets lastCourseId and lastLang, and may replace a level of 0 or
            // less with the first course by title.
            if (lastCourseId != level)
            {
                getLevelNames();
            }

            // word <select> with course list
            res.AppendFormat("<p><strong>{0}: ", Txt.get("vocabulary.info.level-phrases"));
            // Sends LEVEL_CHANGE with the chosen course id and -1, which executeCommand reads as
            // "keep the sort order".
            res.AppendFormat("<select name=`levelsCombo` onChange=`sinsClick({0}, levelsCombo.value, -1)`>", (int)COMMAND.LEVEL_CHANGE);

            string selected;
            foreach (KeyValuePair<int, string> pair in levelNames)
            {
                selected = (pair.Key == level) ? "selected=`selected`" : "";
                res.AppendFormat("<option value=`{0}` {2}>{1}</option>", pair.Key, pair.Value, selected);
            }
            res.AppendLine("</select></strong></p>");

            // offset is passed by reference, so the query below uses whatever value the navigation
            // leaves in it.
            renderNavigationTop(COMMAND.LEVEL_SHOW, ref offset, total);

            // retrieve data from Items table
            SQLite instance = SQLite.getInstance();
            // A self-join pairs each level presentation item with its parent item in the same
            // course (I2.PageNum = I.ParentId). The course id and name come back as constant
            // columns. The text from getOrderBy is joined straight onto LIMIT, so it must be empty
            // or end in whitespace.
            instance.prepareQuery(
                  "SELECT I.PageNum, I.Keywords, I.PartOfSpeech, I.Status, I.Frequency, I2.PageNum, I2.Name, $cid, $name FROM Items I, Items I2"
                + " WHERE I.CourseId = $cid AND I.Type = $type AND I.Subtype = $subtype"
                + " AND I2.CourseId = I.CourseId AND I2.PageNum = I.ParentId "
                + getOrderBy()
                + "LIMIT $limit OFFSET $offset"
            );
            instance.addParam("cid", level);
            // The indexer throws KeyNotFoundException if level is not among the loaded course ids.
            instance.addParam("name", levelNames[level]);
            instance.addParam("type", ITEM_TYPE.PRESENTATION);
            instance.addParam("subtype", (int)ITEM_SUBTYPE.LEVEL);
            instance.addParam("limit", entriesPerPage);
            instance.addParam("offset", offset);
            using (SQLiteDataReader reader = instance.executeReader())
            {
                renderPhrasesFromReader(reader, null, COMMAND.LEVEL_SORTING, 0);
            }

            renderNavigationBottom(COMMAND.LEVEL_SHOW, offset, total);
            renderPhraseListOptions(false);

            return finishRendering();
        }

        // load level data
        private void getLevelNames()
        {
            SQLite instance = SQLite.getInstance();

            levelNames = new Dictionary<int, string>();
            instance.prepareQuery("SELECT Id, Title FROM Courses WHERE Type = $type AND LangTaught = $lang ORDER BY Title");
            instance.addParam("type", COURSE_TYPE.VOCABULARY);
            instance.addParam("lang", mgr.course.languageTaught);
            using (SQLiteDataReader reader = instance.executeReader())
            {
                while (reader.Read())
                {
                    levelNames.Add(reader.GetInt32(0), getLevelName(reader.GetString(1)));

                    // When no course is selected yet (level 0 or less), the first row by title
                    // becomes the current course.
                    if (level <= 0) level = reader.GetInt32(0);     // select first course as current
                }
            }

            // The count is taken after level may have been set above, so total matches the course
            // recorded as loaded.
            getTotal();

            lastCourseId = level;
            lastLang = mgr.course.languageTaught;
        }

        /// <summary>
        /// Counts with the same course, type and subtype filters as the page query in render, and
        /// stores the result in total.
        /// </summary>
        private void getTotal()
        {
            SQLite instance = SQLite.getInstance();

            // count all phrases
            instance.prepareQuery("SELECT COUNT(*) FROM Items WHERE CourseId = $cid AND Type = $type AND Subtype = $subtype");
            instance.addParam("cid", level);
            instance.addParam("type", ITEM_TYPE.PRESENTATION);
            instance.addParam("subtype", (int)ITEM_SUBTYPE.LEVEL);
            total = instance.executeInt();
        }
    }
}
