using System.Collections.Generic;
using System.ComponentModel;

namespace DORDANOR.synchro
{
    /// <summary>
    /// The other side of a synchronisation: the web service (SyroTroNetPeer) or a device
    /// (ActiveSyncPeer). The progress form drives the exchange through it.
    /// </summary>
    public interface IPeer
    {
        List<Course> GetCourses();

        List<string> ValidateCourses(string xml);

        string SendReceiveCourses(string xml);

        string SendReceivePageContent(string xml, BackgroundWorker backgroundWorker);

        string SendReceiveItems(string xml, BackgroundWorker backgroundWorker);

        UserLog GetUserLog();
    }
}
