/*
 * Holds one course's synchronization state as public fields, keyed by its guid.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace DORDANOR.synchro {
    public class Course {
        public int errorCode;
        public string guid;
        public string title;
        public bool privateFlag;
        public int version;
        public bool avail;
        public bool paid;
        public int id;
        public int lastSynchroDate;
        public int limit;
        public int offset;
        public bool createRequired;
        public bool alreadyExist;
        public List<int> updatedPages;
        public IDictionary<string, bool> options;

        /// <summary>
        /// Only guid and the two collections are set; every other field keeps its default, such as
        /// 0, false or null.
        /// </summary>
        public Course(string guid) {
            this.guid = guid;
            updatedPages = new List<int>(256);
            options = new Dictionary<string, bool>(8);
        }
    }
}
