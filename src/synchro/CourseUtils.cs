using System.Xml;

using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.data.files;
using DORDANOR.data.learn.course;

namespace DORDANOR.synchro
{
    /// <summary>
    /// The helpers that open a course of the database or its archive.
    /// </summary>
    static partial class Utils
    {
        public static void SetCourseSelectedFlag(string guid, SQLite db)
        {
            int id = GetCourseId(guid, db);
            if (id == -1)
                return;
            MemoCourse mc = new MemoCourse();
            mc.load(id);
            mc.setFlag(MemoCourse.ARCHFLAGS.SELECTED_FOR_SYNCHRO);
            mc.save();
        }

        /// <summary>
        /// Removes the pages that the service reports deleted, unless the page was changed here
        /// after it was deleted there.
        /// </summary>
        public static void HandleDeletedPages(XmlNode courseNode, DORDANOR.data.course.Course course, Storage storage)
        {
            if (courseNode["deletedPages"] == null)
                return;
            bool removed = false;
            ItemBody body = new ItemBody(storage);
            foreach (XmlNode page in courseNode["deletedPages"].SelectNodes("page"))
            {
                ItemNode node = course.items.FindNode(GetAttributeInt("num", page.Attributes));
                if (node == null)
                    continue;
                body.load(node.pageNum, false);
                if (body.modified > FromXMLDate(page.Attributes["date"].Value))
                    continue;
                node.Remove();
                removed = true;
            }
            body.Dispose();
            if (removed)
                course.save(true);
        }
    }
}
