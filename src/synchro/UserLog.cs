/*
 * Collects per-item synchronization statistics in a dictionary keyed by guid, alongside totals for
 * bytes sent, bytes received and elapsed time. Get is the only way entries are added, and Clear
 * removes them all. The object acts as its own enumerator: GetEnumerator stores a dictionary
 * enumerator in a field and returns this, and MoveNext, Current and Dispose then work through that
 * stored enumerator.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DORDANOR.synchro
{
    public class UserLog :
        System.Collections.Generic.IEnumerator<UserLog.Entry>
    {
        /// <summary>
        /// The layout attribute fixes the marshaled field order, packs fields on single-byte
        /// boundaries and marshals strings as ANSI. Every counter starts at zero until callers fill
        /// it in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public class Entry
        {
            public int errorCode = 0;
            public string guid = null;
            public string name = null;
            public bool calendar = false;
            public bool privateFlag = false;
            public DateTime lastSynchroDate = new DateTime();

            public int sentItems = 0;
            public int receivedItems = 0;
            public int synchronizedItems = 0;
            
            public int sendPages = 0;
            public int receivedPages = 0;
            public int synchronizedPages = 0;

            public int failedDownloadMedia = 0;
            public int downloadedMedia = 0;
            public Int64 downloadedMediaSize = 0;

            public int failedUploadedMedia = 0;
            public int uploadedMedia = 0;
            public Int64 uploadedMediaSize = 0;

            public Entry(string guid)
            {
                this.guid = guid;
            }
        }



        public void Clear()
        {
            entries.Clear();
        }

        /// <summary>
        /// Creates and stores an empty Entry the first time a guid is requested, so repeated calls
        /// with the same guid return the same object.
        /// </summary>
        public Entry Get(string guid)
        {
            if (!entries.ContainsKey(guid))
                entries.Add(guid, new Entry(guid));
            return entries[guid];
        }


        private System.Collections.Generic.IDictionary<string, Entry> entries =
            new System.Collections.Generic.Dictionary<string, Entry>(8);

        public int bytesSent = 0;
        public int bytesReceived = 0;
        public TimeSpan totalTime = new TimeSpan();




        #region IEnumerator<Entry> Members

        /// <summary>
        /// This single shared cursor is set by GetEnumerator and Reset. One of those must run
        /// before Current, MoveNext or Dispose is used, and only one pass over a UserLog can be
        /// active at a time.
        /// </summary>
        System.Collections.Generic.IEnumerator<
            System.Collections.Generic.KeyValuePair<string, Entry>
            > enumerator = null;

        public Entry Current
        {
            get { return enumerator.Current.Value; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            enumerator.Dispose();
        }

        #endregion

        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            enumerator =
                entries.GetEnumerator();
            return this;
        }

        #endregion

        #region IEnumerator Members

        object System.Collections.IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            return enumerator.MoveNext();
        }

        public void Reset()
        {
            enumerator =
                entries.GetEnumerator();
        }
        #endregion
    }
}
