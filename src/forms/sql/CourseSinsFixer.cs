using System.Data.SQLite;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.data.files;
using DORDANOR.data.learn.course;

namespace DORDANOR.forms.sql
{
    /// <summary>
    /// Repairs the vocabulary data (subtypes, subsets, keywords) that the learning database holds
    /// for a vocabulary course, when the database lacks what course.xml defines: the vocabulary
    /// views and search read only the database.
    /// </summary>
    public class CourseSinsFixer
    {
        private Storage storage;
        private MemoCourse mc;

        public CourseSinsFixer(Storage storage, MemoCourse mc)
        {
            this.storage = storage;
            this.mc = mc;
        }

        /// <summary>
        /// A vocabulary course whose subtypes are not all in the learning database.
        /// </summary>
        public static bool isProblem(Course course)
        {
            if (!course.isVocabulary)
                return false;
            using (ItemNodeConverter conv = new ItemNodeConverter())
            {
                SQLite db = SQLite.getInstance();
                db.prepareQuery("SELECT COUNT(*) FROM Subtypes WHERE CourseId = $cid");
                db.addParam("cid", conv.getCourseId(course.guid));
                return db.executeInt() < course.items.subtypes.Count;
            }
        }

        /// <summary>
        /// Writes the course's vocabulary structure into the learning database again.
        /// </summary>
        public void updateDatabase()
        {
            Course course = new Course(null, storage);
            course.load();
            SQLite db = SQLite.getInstance();
            SQLiteTransaction transaction = db.beginTransaction();
            using (ItemNodeConverter conv = new ItemNodeConverter())
            {
                conv.setCourseId(mc.id);
                conv.saveCourseSubsets(course.items);
                conv.saveCourseSubtypes(course.items);
                foreach (ItemNode item in course.items)
                {
                    conv.update(item);
                    conv.saveItemSubsets(item);
                }
            }
            db.commitTransaction(transaction);
        }
    }
}
