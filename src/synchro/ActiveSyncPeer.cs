/*
 * Implements IPeer for a peer given by a URL. Its course and validation lists come back empty, and
 * each string or user log request returns null, so callers get no data from it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Management;

namespace DORDANOR.synchro
{
    class ActiveSyncPeer : IPeer
    {
        private string url;

        public ActiveSyncPeer(string url)
        {
            this.url = url;
        }

        public List<Course> GetCourses()
        {
            return new List<Course>();
        }

        public List<string> ValidateCourses(string xml)
        {
            return new List<string>();
        }

        public string SendReceiveCourses(string xml)
        {
            return null;
        }

        public string SendReceivePageContent(string xml, BackgroundWorker backgroundWorker)
        {
            return null;
        }

        public string SendReceiveItems(string xml, BackgroundWorker backgroundWorker)
        {
            return null;
        }

        public UserLog GetUserLog()
        {
            return null;
        }
    }
}
