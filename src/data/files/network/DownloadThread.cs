/*
 * Performs one blocking download of DownloadUrl through WebDownload, passes ProgressCallback
 * along, and hands the returned bytes to CompleteCallback; any other exception is logged instead
 * of rethrown.
 */
using System;
using System.Threading;

namespace DORDANOR.data.files.network
{
    public class DownloadThread
    {
        private string _url = "";

        public string DownloadUrl
        {
            get { return _url; }
            set { _url = value; }
        }

        public event DownloadCompleteHandler CompleteCallback;
        public event DownloadProgressHandler ProgressCallback;

        public void Download()
        {
            WebDownload dl = null;

            try
            {
                // Nothing is downloaded and no callback fires when no completion handler is
                // attached or the URL is empty.
                if (CompleteCallback != null && this._url != "")
                {
                    dl = new WebDownload();
                    byte[] returnValue = dl.Download(DownloadUrl,
                                                     ProgressCallback);
                    CompleteCallback(returnValue);
                }
            }
            catch (ThreadAbortException) 
            {
                dl.Abort();
                // An aborted download still reaches CompleteCallback, with an empty array in place
                // of data.
                CompleteCallback(new byte[0]);
            }
            catch (Exception e) { Txt.logException(e); }
        }
    }
}
