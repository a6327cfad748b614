/*
 * Lets the user choose which courses take part in synchronization, using a checkbox list built
 * from the supplied courses plus the remaining local database courses. On load, each supplied
 * course is looked up in the database; the remaining local courses are then appended to the list,
 * and shared ones appear only if their GUID is in the validated list. An item whose Tag is null is
 * greyed, and the check and selection handlers keep it from being checked or selected. OK trims
 * coursesList to exactly the checked courses, which the caller reads through Courses. Every close
 * writes each item's checked state back to the database.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data.SQLite;

using DORDANOR.synchro;
using DORDANOR.data;
using DORDANOR.data.database;
using DORDANOR.data.learn.course;

namespace DORDANOR.forms
{
    public partial class MultiSelectCourseForm : CustomForm
    {
        /// <summary>
        /// Only the lists are copied, so adding and removing entries here leaves the caller's lists
        /// alone; the Course objects inside are shared, and Load may set createRequired on them.
        /// </summary>
        public MultiSelectCourseForm(List<Course> courses, List<string> validatedCourses, Control parent)
        {
            InitializeComponent();
            InitializeForm(panel);
            clickedGuids = new List<string>();
            this.validatedCourses = new List<string>(validatedCourses);
            this.coursesList = new List<Course>(courses);
        }

        /// <summary>
        /// Starts as the supplied courses, grows in Load with local courses not yet shown, and is
        /// cut down to the checked ones in bOK_Click.
        /// </summary>
        List<Course> coursesList;

        public List<Course> Courses
        {
            get { return coursesList; }
        }

        /// <summary>
        /// GUIDs of the checked items, rebuilt on each OK click.
        /// </summary>
        List<string> clickedGuids;
        /// <summary>
        /// GUIDs of shared courses that may be offered; user courses are offered without this
        /// check.
        /// </summary>
        List<string> validatedCourses;

        private void MultiSelectCourseForm_Load(object sender, EventArgs e)
        {
            // Busy(true) here is paired with Busy(false) at the end of Load, and layout stays
            // suspended while the items are added.
            Txt.Busy(true);
            courses.SuspendLayout();
            courses.Items.Clear();

            // Database ids of courses already shown, so the second query can leave them out.
            List<int> courseIds = new List<int>(16);
            SQLite connection = SQLite.getInstance();

            // обработка курсов из списка synchro.courses
            List<string> foundInDatabase = new List<string>(8);
            foreach (Course c in coursesList)
            {
                // нормализовать Guid
                string Guid = Utils.NormalizeGuid(c.guid);
                // проверить наличие курса в базе данных
                int id = Utils.GetCourseId(Guid);
                // A negative id means the course has no database record.
                if (id >= 0)
                {
                    // Entries with the same normalized GUID produce only one list item.
                    if (!foundInDatabase.Contains(Guid))
                    {
                        foundInDatabase.Add(Guid);
                        // назначить имя из БД данному курсу
                        MemoCourse mc = new MemoCourse();
                        mc.load(id);
                        courseIds.Add(id);

                        ListViewItem item = new ListViewItem(mc.title);
                        // The Tag holds the GUID of an item that can be chosen; a null Tag marks
                        // it unavailable to the check, selection, OK and close handlers.
                        item.Tag = mc.guid;

                        string included = "";
                        if (!mc.exists)
                        {
                            included = Txt.get("synchro.no_local_smpak");

                            item.ForeColor = SystemColors.GrayText;
                            item.Tag = null;
                        }

                        // A course that is not available remotely only gets a note; its item can
                        // still be checked.
                        if (!c.avail)
                        {
                            if (included.Length > 0) included += "\n";
                            included += Txt.get("synchro.no_remote_smpak");
                        }

                        // An unpaid course is greyed and disabled like a course with no local
                        // package, and its note is added on a new line.
                        if (!c.paid)
                        {
                            if (included.Length > 0) included += "\n";
                            included += Txt.get("synchro.no_paid");


                            item.ForeColor = SystemColors.GrayText;
                            item.Tag = null;
                        }

                        // The saved synchronization flag restores the check. If the Tag was
                        // cleared because the course is unpaid, courses_ItemCheck forces the item
                        // to stay unchecked.
                        if (mc.exists) item.Checked = mc.isFlag(MemoCourse.ARCHFLAGS.SELECTED_FOR_SYNCHRO);

                        // The tooltip and the second column show the same notes, joined by
                        // newlines.
                        item.ToolTipText = included;
                        item.SubItems.Add(included);


                        courses.Items.Add(item);
                    }
                }
                else
                {
                    // курса нет в БД, возможно он был удален -- оставим его как есть
                    string noSuchCourse = Txt.get("synchro.no_such_course");

                    ListViewItem item = new ListViewItem(c.title);
                    item.ToolTipText = noSuchCourse;
                    item.SubItems.Add(noSuchCourse);

                    // Private courses keep their GUID and can be chosen, with createRequired set;
                    // other missing courses are greyed and have a null Tag.
                    if (c.privateFlag)
                    {
                        item.Tag = c.guid;
                        c.createRequired = true;
                    }
                    else
                        item.ForeColor = SystemColors.GrayText;

                    courses.Items.Add(item);

                }
            }

            // перечислить исключая найденные
            string selected = "";
            // Builds the id list for NOT IN; for example, ids 3 and 7 give "3,7" once the trailing
            // comma is removed.
            foreach (int id in courseIds)
                selected += id + ",";
            if (selected.Length > 0) selected = selected.Remove(selected.Length - 1, 1);
            // Flags & 4 is nonzero for the user's own courses and zero for shared ones.
            connection.prepareQuery("SELECT Title, Guid, Flags & 4 AS UsersCourse FROM Courses WHERE Id NOT IN(" + selected + ")");
            using (SQLiteDataReader reader = connection.executeReader())
            {
                while (reader.Read())
                {
                    string courseName = reader.GetString(0);
                    string courseGuid = reader.GetString(1);
                    Int16 usersCourse = reader.GetInt16(2);   // 0 - shared; !0 - users

                    // Shared courses are skipped unless their GUID is in validatedCourses; user
                    // courses always pass.
                    if (usersCourse == 0)
                    {
                        bool found = false;
                        foreach (string guid in validatedCourses)
                        {
                            if (guid == courseGuid)
                            {
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                            continue;
                    }

                    ListViewItem item = new ListViewItem(courseName);
                    item.Tag = courseGuid;
                    courses.Items.Add(item);

                    Course c = new Course(item.Tag.ToString());
                    c.title = item.Text;
                    c.createRequired = true;    // далее курс можно будет удалить если его не добавят в список
                    coursesList.Add(c);
                }
            }

            // сортировка по алфавиту
            courses.Sort();
            courses.ResumeLayout(true);
            Txt.Busy(false);

 

        }

        /// <summary>
        /// Runs on every close, whether by OK, Cancel or the close box, and stores each item's
        /// check state in SELECTED_FOR_SYNCHRO inside one transaction.
        /// </summary>
        private void MultiSelectCourseForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // записать настройки и выйти
            SQLite connection = SQLite.getInstance();

            SQLiteTransaction trans = connection.beginTransaction();
            foreach (ListViewItem item in courses.Items)
            {
                // Unavailable items keep whatever flag they already have.
                if (item.Tag == null) continue;

                // Id может не быть, если курс интернетовский,
                // и создан "бесплатный" (flag = !paid)
                int id = Utils.GetCourseId(item.Tag.ToString());
                // GetCourseId returns -1 when no record exists, so that course is left out.
                if (id != -1)
                {
                    MemoCourse mc = new MemoCourse();
                    mc.load(id);

                    if (item.Checked)
                        mc.setFlag(MemoCourse.ARCHFLAGS.SELECTED_FOR_SYNCHRO);
                    else
                        mc.clearFlag(MemoCourse.ARCHFLAGS.SELECTED_FOR_SYNCHRO);

                    mc.save();
                }
            }
            trans.Commit();

        }

        /// <summary>
        /// Runs before the dialog closes with DialogResult.OK, so Courses already holds the checked
        /// set when ShowDialog returns.
        /// </summary>
        private void bOK_Click(object sender, EventArgs e)
        {
            clickedGuids = new List<string>(courses.Items.Count);

            // Tag.ToString() expects every checked item to have a Tag; courses_ItemCheck is what
            // keeps unavailable items unchecked.
            foreach (ListViewItem item in courses.CheckedItems)
                clickedGuids.Add(item.Tag.ToString());

            SQLite connection = SQLite.getInstance();

            foreach (string clicked in clickedGuids)
            {
                // A checked GUID with no entry in coursesList gets a new Course built from its
                // database record and marked paid.
                if (coursesList.FindIndex(c => c.guid == clicked) == -1)
                {
                    // курс еще не добавлен в synchro.courses

                    int id = Utils.GetCourseId(clicked);
                    MemoCourse mc = new MemoCourse();
                    mc.load(id);
                    DORDANOR.synchro.Course phcourse = new DORDANOR.synchro.Course(clicked);

                    phcourse.id = id;
                    phcourse.lastSynchroDate = DORDANOR.data.learn.plan.DateInDays.toDays(mc.lastSynchro);
                    phcourse.title = mc.title;
                    phcourse.version = mc.versionSave;
                    phcourse.paid = true;

                    coursesList.Add(phcourse);
                }
            }

            // удалить те, которые не числятся в выбранных записях
            coursesList.RemoveAll(c => !clickedGuids.Contains(c.guid));
        }


        /// <summary>
        /// OK is enabled only while at least one item is checked; unchecking the last one disables
        /// it.
        /// </summary>
        void courses_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            bOK.Enabled = courses.CheckedItems.Count > 0;
        }

        /// <summary>
        /// Any attempt to check an item with a null Tag becomes Unchecked.
        /// </summary>
        private void courses_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (courses.Items[e.Index].Tag == null) e.NewValue = CheckState.Unchecked;
        }

        /// <summary>
        /// Items with a null Tag cannot stay selected.
        /// </summary>
        private void courses_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.Item.Tag == null)
                e.Item.Selected = false;
        }


    }
}
