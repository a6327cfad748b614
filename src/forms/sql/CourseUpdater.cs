/*
 * Applies a course patch archive to a course that is already installed, and reports progress and
 * messages to an optional update form. updateCourse optionally takes a backup and checks
 * activation on the main form's thread. It then scans course.xml once to read the guid, title and
 * sorting and to count "element" tags, and rejects the archive unless its guid matches an
 * installed course. Inside one SQLite transaction it disables the course's items and calls load(),
 * whose element callbacks are overridden here to rebuild the item tree and write each item. The
 * done counter is shared between those callbacks and updateCourse.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Xml;

using System.Data.SQLite;

using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.data.files;
using DORDANOR.data.files.helpers;
using DORDANOR.data.learn.course;

using DORDANOR.forms.activation;
using DORDANOR.forms.backup;
using DORDANOR.forms.updating;

namespace DORDANOR.forms.sql
{
    public class CourseUpdater: Course
    {
        /// <summary>
        /// Maps a guid to a course id and writes items and subsets; setCourseId must run before
        /// load() so written items go to the right course.
        /// </summary>
        private ItemNodeConverter itemConv;
        
        /// <summary>
        /// Count of "element" tags scaled by 1.25, so with 80 elements total is 100 and item
        /// writing alone reaches at most 80% of the bar.
        /// </summary>
        private int total;
        private int done;
        private UpdateForm form;
        private ProgressHelper progressHelper = null;

        private MemoCourse mc;

        /// <summary>
        /// The base course is built from nulls; its archive storage is created per call inside
        /// updateCourse.
        /// </summary>
        public CourseUpdater(UpdateForm form)
            : base(null, null)
        {
            itemConv = new ItemNodeConverter();
            this.form = form;
        }

        public bool updateCourse(string coursePath, string guid)
        {
            return updateCourse(coursePath, guid, null);
        }
        
        /// <summary>
        /// Returns false on a failed backup, failed activation, mismatched guid or any exception,
        /// and true only after the commit.
        /// </summary>
        public bool updateCourse(string coursePath, string guid, BackupManager backup)
        {
            //backup course db
            if (backup != null)
            {
                backup.Backup(true);
                if (!backup.LastBackupSuccess)
                {
                    log(Txt.get("backup-restore.backup.error"), UpdateForm.ICON.ERROR);
                    return false;
                }
            }
            XmlTextReader reader = null;
            SQLiteTransaction trans = null;
            SQLite db = SQLite.getInstance();
            try
            {
                progressHelper = new ProgressHelper();
                _storage = new Storage();
                bool err = false;
                short prodId = 0;
                string password = null;
                Dictionary<string, string> passwords = null;

                Txt.MainForm.EndInvoke(Txt.MainForm.BeginInvoke((MethodInvoker)delegate 
                {
                    if (DataInputStream.isArchiveSecured(coursePath, out prodId))
                    {
                        if (!Activation.CheckCourseActivation(prodId, null, out password))
                        {
                            err = true;
                        }
                    }
                    bool isErr = false;
                    // The flag returned through isErr must be true for the update to continue.
                    passwords = Activation.CheckPatchesActivation(out isErr, coursePath);
                    if (!isErr)
                    {
                        err = true;
                    }
                }));
                if (err)
                {
                    return false;
                }
                _storage.openArchive(coursePath, password, passwords);
                
                log(Txt.get("update.info.updating-course-start"), UpdateForm.ICON.INFO);

                int id;
                string tag = null;

                mc = new MemoCourse();

                // An installed course is loaded first when the caller's guid maps to an id above
                // zero.
                id = itemConv.getCourseId(guid);
                if (id > 0)
                {
                    mc.load(id);
                }

                using (reader = new XmlTextReader(_storage.getInputStream("course.xml", true)))
                {
                    //try to get the tag
                    total = 0;
                    computeProgress(0, 100);
                    // Text nodes are assigned to the most recently opened element name, which is
                    // how guid, title and sorting are read.
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                tag = reader.Name;
                                if (tag == "element")
                                {
                                    ++total;
                                }
                                break;
                            case XmlNodeType.Text:
                                switch (tag)
                                {
                                    case "guid":
                                        mc.guid = reader.Value;
                                        break;
                                    case "title":
                                        mc.title = reader.Value;
                                        break;
                                    case "sorting":
                                        mc.sorting = CourseSorting.FromString(reader.Value);
                                        break;
                                }
                                break;
                        }
                    }
                }
                //close temp reader after getting the GUID
                
                id = itemConv.getCourseId(mc.guid);
                //new course!!
                if (id <= 0 || guid != mc.guid)
                {
                    log(Txt.get("update.error.wrong-patch"), UpdateForm.ICON.ERROR);
                    return false;
                }

                total = (int)(1.25 * total);

                //initialize transaction stuff
                trans = db.beginTransaction();
                
                //disable all course's items
                db.prepareQuery("UPDATE Items SET Disabled = $disabled WHERE CourseId = $cid");
                // Every item of the course is disabled inside the transaction, so a later failure
                // rolls this back along with the item writes.
                db.addParam("cid", mc.id);
                db.addParam("disabled", true);
                db.executeNonQuery();

                itemConv.setCourseId(mc.id);
                load();

                mc.copyValuesFromCourse(this);
                // The secured-patches flag follows the archive just opened, set or cleared on each
                // update.
                if (_storage.anyPatchSecured)
                {
                    mc.setFlag(MemoCourse.ARCHFLAGS.SECURED_PATCHES);
                }
                else
                {
                    mc.clearFlag(MemoCourse.ARCHFLAGS.SECURED_PATCHES);
                }
                mc.save();

                itemConv.saveCourseSubsets(items);
                // Subtype enabled states are taken from the installed course's enabled list rather
                // than from the archive.
                List<int> mcSubtypes = mc.getEnabledSubtypes();
                foreach (Subtype type in items.subtypes)
                {
                    type.enabled = mcSubtypes.Contains(type.id);
                }
                itemConv.saveCourseSubtypes(items);
                computeProgress(done, total);
                mc.update(this, true);

                // ANALYZE runs after the commit, outside the transaction.
                db.commitTransaction(trans);
                //execute "ANALYZE" query
                db.executeNonQuery("ANALYZE");

                log(Txt.get("update.info.updating-course-finished"), UpdateForm.ICON.INFO);
                computeProgress(total, total);

                return true;
            }
            catch (Exception ex)
            {
                // Undoes the item disabling and every item written during load().
                db.rollbackTransaction(trans);
                Txt.logException(ex);
                return false;
            }
            finally
            {
                // Runs on early returns too, closing the reader and the archive; _storage is reset
                // to null afterwards.
                if (reader != null)
                {
                    reader.Close();
                }
                if (_storage != null)
                {
                    _storage.closeArchive();
                    _storage.Dispose();
                    _storage = null;
                }
            }
        }

        /// <summary>
        /// The tree position follows reader depth one level at a time: an element one level deeper
        /// than depth becomes a child of the last node added, e.g. an item at depth 2 after one at
        /// depth 1. An element one level shallower first steps up to the parent.
        /// </summary>
        protected override void beginElement(XmlReader reader)
        {
            int dep = reader.Depth;
            if (dep > depth)
            {
                curRoot = curRoot.LastNode;
                ++depth;
            }
            else if (dep < depth)
            {
                curRoot = curRoot.Parent;
                --depth;
            }
            ItemNode item = new ItemNode();
            item.Load(reader);
            curRoot.Nodes.Add(item);
            itemConv.update(item);
            itemConv.saveItemSubsets(item);
            ++done;

            // Progress is pushed only on helper ticks rather than for every item.
            if (progressHelper.isTick)
            {
                computeProgress(done, total);
            }
        }

        protected override void endElement(XmlReader reader)
        {
            // A closing tag above the current depth moves curRoot up, so the next beginElement
            // attaches to the right parent.
            if (reader.Depth < depth)
            {
                curRoot = curRoot.Parent;
                --depth;
            }
        }

        private void computeProgress(int done, int total)
        {
            // With no form, progress is silently dropped, so the updater can run without a UI.
            if (form != null)
            {
                form.computeProgress(done, total);
            }
        }

        private void log(string msg, UpdateForm.ICON type)
        {
            // Messages are likewise dropped when no form is attached.
            if (form != null)
            {
                form.log(msg, type);
            }
        }
    }
}
