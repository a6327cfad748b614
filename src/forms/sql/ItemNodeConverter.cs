/*
 * Writes an item tree and its course metadata into the SQLite database under one course id, which
 * setCourseId sets; until then rows go under id 0. Five commands for the Items and ItemSubsets
 * tables are prepared once in the constructor and reused through the shared SQLite instance. The
 * Subsets, Subtypes and SubtypeParts tables are instead rewritten with fresh queries. update falls
 * back to inserting a missing page, and batchDelete records each removed page in a DeletedPages
 * object, which update calls with Delete when it re-inserts a page. Dispose releases the five
 * prepared commands.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.database;

namespace DORDANOR.forms.sql {
    public class ItemNodeConverter: IDisposable {
        private SQLiteCommand cmdSave;
        private SQLiteCommand cmdUpdate;
        private SQLiteCommand cmdDelete;
        private SQLiteCommand cmdSubsDelete;
        private SQLiteCommand cmdSubsInsert;
        /// <summary>
        /// Gets Insert for each page batchDelete removes and Delete when update re-inserts a page.
        /// </summary>
        private DeletedPages deleted;

        private int _courseId;
        public int courseId { get {return _courseId;} }

        public ItemNodeConverter() {
            SQLite db = SQLite.getInstance();
            deleted = new DeletedPages();

            // INSERT OR REPLACE replaces any row that conflicts on a unique key; Keywords2 is
            // filled in SQL by StripAccents from the same keywords value.
            cmdSave = db.prepareQuery(
                "INSERT OR REPLACE INTO Items "
                + "(PageNum, CourseId, Disabled, Type, Subtype, ParentId, " 
                + "Frequency, Name, Keywords, Keywords2, PartOfSpeech) "
                + "VALUES ($pageNum, $courseId, $disabled, $type, $subtype, "
                + "$parentId, $frequency, $name, $keywords, "
                + "StripAccents($keywords), $partOfSpeech)");

            // Rows are matched by CourseId and PageNum, which update binds after the shared
            // parameters.
            cmdUpdate = db.prepareQuery(
                "UPDATE Items SET Disabled = $disabled, Type = $type, "
                + "Subtype = $subtype, ParentId = $parentId, "
                + "Frequency = $frequency, Name = $name, Keywords = $keywords, "
                + "Keywords2 = StripAccents($keywords), "
                + "PartOfSpeech = $partOfSpeech "
                + "WHERE CourseId = $CourseId AND PageNum = $PageNum");

            cmdDelete = db.prepareQuery(
                "DELETE FROM Items WHERE CourseId = $CourseId AND PageNum = $PageNum"
            );

            cmdSubsDelete = db.prepareQuery(
                "DELETE FROM ItemSubsets WHERE CourseId = $cid AND PageNum = $page"
            );

            cmdSubsInsert = db.prepareQuery(
                "INSERT INTO ItemSubsets (CourseId, SubsetNum, PageNum) " 
                + "VALUES ($cid, $subset, $page)");
        }

        public void setCourseId(int id) {
            // Every later write, delete and subset save uses this id.
            _courseId = id;
        }

        /// <summary>
        /// Writes only this node's own row; children and subsets are left alone.
        /// </summary>
        public void save(ItemNode it) {
            SQLite db = SQLite.getInstance();
            db.setCommand(cmdSave);
            setDbParamsForSave(it);
            db.insert();
        }

        public void update(ItemNode it) {
            SQLite db = SQLite.getInstance();
            db.setCommand(cmdUpdate);
            setDbParamsForSave(it);            
            db.addParam("CourseId", _courseId);
            db.addParam("PageNum", it.pageNum);
            // No affected row means the page is not stored yet, so it is inserted with cmdSave; if
            // that insert reports a row, the page is also passed to deleted.Delete.
            if (db.executeNonQuery() <=0) {
                db.setCommand(cmdSave);
                setDbParamsForSave(it);
                int res = db.insert();
                if (res > 0) {
                    deleted.Delete(_courseId, it.pageNum);
                }
            }
        }

        private void setDbParamsForSave(ItemNode it) {
            SQLite db = SQLite.getInstance();
            // Top-level nodes have no Parent and are stored with ParentId 0.
            int parent = (it.Parent != null) ? it.Parent.pageNum : 0;
            db.addParam("pageNum", it.pageNum);
            db.addParam("courseId", _courseId);
            db.addParam("name", it.name);
            db.addParam("disabled", it.disabled);
            db.addParam("type", it.type);
            db.addParam("subtype", it.subtypeId);
            db.addParam("parentId", parent);
            db.addParam("frequency", it.frequency);
            db.addParam("name", it.name);
            db.addParam("keywords", it.keywords);
            db.addParam("partOfSpeech", it.partOfSpeech);
        }

        /// <summary>
        /// Replaces the page's subset membership: old rows go first, so a null Subsets list leaves
        /// the page in no subset.
        /// </summary>
        public void saveItemSubsets(ItemNode it) {
            SQLite db = SQLite.getInstance();
            db.setCommand(cmdSubsDelete);
            db.addParam("cid", _courseId);
            db.addParam("page", it.pageNum);
            db.executeNonQuery();

            if (it.Subsets != null) {
                db.setCommand(cmdSubsInsert);
                // All three parameters are rebound for each subset number.
                foreach (int i in it.Subsets) {
                    db.addParam("cid", _courseId);
                    db.addParam("subset", i);
                    db.addParam("page", it.pageNum);
                    db.executeNonQuery();
                }
            }
        }


        /// <summary>
        /// Walks the tree depth-first, writing each parent before its children, so a page is stored
        /// before any page whose ParentId points to it.
        /// </summary>
        public void batchUpdate(ItemNode parent) {
            if (parent == null) {
                return;
            }
            update(parent);
            foreach(ItemNode child in parent.Nodes) {
                batchUpdate(child);
            }
        }

        public void batchDelete(ItemNode parent) {
            if (parent == null) {
                return;
            }
            SQLite db = SQLite.getInstance();
            db.setCommand(cmdDelete);
            db.addParam("CourseId", _courseId);
            db.addParam("PageNum", parent.pageNum);
            int res = db.executeNonQuery();
            // Only pages that actually had a row are recorded as deleted.
            if (res > 0) {
                deleted.Insert(_courseId, parent);
            }
            // Children are removed after their parent; recursion goes as deep as the tree.
            foreach (ItemNode child in parent.Nodes) {
                batchDelete(child);
            }
        }


        public void saveCourseSubsets(ItemNodeRoot items) {
            SQLite db = SQLite.getInstance();

            // All subsets of the course are dropped, then rewritten from items.subsets with the
            // key as SubsetNum and the value as Name.
            db.prepareQuery("DELETE FROM Subsets WHERE CourseId = $cid");
            db.addParam("cid", _courseId);
            db.executeNonQuery();

            db.prepareQuery( "INSERT INTO Subsets " 
                + "(CourseId, SubsetNum, Name) " 
                + "VALUES ($courseId, $id, $name)");
            // Bound once; only id and name change per row.
            db.addParam("courseId", _courseId);

            foreach(KeyValuePair<int,string> subset in items.subsets) {
                db.addParam("id", subset.Key);
                db.addParam("name", subset.Value);
                db.executeNonQuery();
            }
        }

        public void saveCourseSubtypes(ItemNodeRoot items) {
            SQLite db = SQLite.getInstance();

            // Subtypes and then their parts are replaced wholesale for the course.
            db.prepareQuery("DELETE FROM Subtypes WHERE CourseId = $cid");
            db.addParam("cid", _courseId);
            db.executeNonQuery();

            db.prepareQuery("INSERT INTO Subtypes " +
                "(CourseId, Id, Name, NameEn, NamePl, NameDe, NameFr, Enabled) " +
                "VALUES ($courseId, $id, $name, $name_en, $name_pl, $name_de, $name_fr, "
                + "$enabled)");
            db.addParam("courseId", _courseId);

            foreach(Subtype subtype in items.subtypes) {
                db.addParam("id", subtype.id);
                db.addParam("name", subtype.name);
                db.addParam("name_en", subtype.name_en);
                db.addParam("name_pl", subtype.name_pl);
                db.addParam("name_de", subtype.name_de);
                db.addParam("name_fr", subtype.name_fr);
                db.addParam("enabled", subtype.enabled);
                db.executeNonQuery();
            }

            db.prepareQuery("DELETE FROM SubtypeParts WHERE CourseId = $cid");
            db.addParam("cid", _courseId);
            db.executeNonQuery();

            db.prepareQuery( 
                "INSERT INTO SubtypeParts " +
                "(CourseId, SubtypeId, PartName, Enabled) " +
                "VALUES ($CourseId, $SubtypeId, $PartName, $Enabled)"
            );
            db.addParam("CourseId", _courseId);

            // A second pass over the same subtypes writes one SubtypeParts row per part, with the
            // part's ToString text as PartName.
            foreach (Subtype subtype in items.subtypes) {
                foreach (SubtypePart part in subtype.parts) {
                    db.addParam("SubtypeId", subtype.id);
                    db.addParam("PartName", part.ToString());
                    db.addParam("Enabled", part.Enabled);
                    db.executeNonQuery();
                }
            }
        }

        public int getCourseId(string guid) {
            SQLite db = SQLite.getInstance();
            db.prepareQuery("SELECT Id FROM Courses WHERE Guid = $Guid");
            db.addParam("Guid", guid);
            return db.executeInt();
        }

        public string getCourseGuid(int id) {
            SQLite db = SQLite.getInstance();
            db.prepareQuery("SELECT Guid FROM Courses WHERE Id = $Id");
            db.addParam("Id", id);
            using(SQLiteDataReader result = db.executeReader()) {
                // Empty string when no course has this id.
                if (result.Read()) {
                    return result.GetString(0);
                } else {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Any course id above 0 counts as subscribed.
        /// </summary>
        public bool isSubscribed(string guid) {
            return getCourseId(guid) > 0;
        }

        #region IDisposable Members

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each command is disposed once and then nulled, so a second Dispose does nothing; with
        /// disposing false nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                if (cmdSave != null) {
                    cmdSave.Dispose();
                    cmdSave = null;
                }

                if (cmdUpdate != null) {
                    cmdUpdate.Dispose();
                    cmdUpdate = null;
                }

                if (cmdDelete != null) {
                    cmdDelete.Dispose();
                    cmdDelete = null;
                }

                if (cmdSubsDelete != null) {
                    cmdSubsDelete.Dispose();
                    cmdSubsDelete = null;
                }

                if (cmdSubsInsert != null) {
                    cmdSubsInsert.Dispose();
                    cmdSubsInsert = null;
                }
            }
        }
        #endregion
    }
}
