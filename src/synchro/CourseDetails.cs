/*
 * Extends the synchronization record with author, dates, editability, study settings and
 * descriptions keyed by integer.
 */
using System;
using System.Collections.Generic;

namespace DORDANOR.synchro {
    public class CourseDetails : Course {
        public string author;
        public DateTime created;
        public DateTime modified;
        public bool editable;
        /// <summary>
        /// These four settings start at -1 rather than 0 until assigned.
        /// </summary>
        public int pagesPerDay = -1;
        public int forgetIndex = -1;
        public int nativeLanguage = -1;
        public int taughtLanguage = -1;
        public IDictionary<int, String> descriptions = new Dictionary<int, String>(4);

        public CourseDetails(string guid)
            : base(guid) {
        }
    }
}
