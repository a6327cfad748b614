using System;
using System.Net;
using System.IO;
using System.Threading;

namespace DORDANOR.data.files.network
{
    /// <summary>
    /// Downloads one file over HTTP and resumes from the bytes already on disk after each failed
    /// attempt, raising events for progress, completion and final failure.
    /// </summary>
    public class FileDownloader
    {
        public event ProgressUpdateCallback OnProgressUpdate;

        public event DownloadCompleteCallback OnDownloadComplete;

        public event DownloadErrorCallback OnDownloadError;

        private int reconnections;

        private int reconnectionInterval;

        /// <summary>
        /// Constructs a new instance of <see cref="FileDownloader"/>.
        /// </summary>
        public FileDownloader() : this(100, 1000) { }

        /// <summary>
        /// Constructs a new instance of <see cref="FileDownloader"/>.
        /// </summary>
        /// <param name="reconnections">Maximum number of retries.</param>
        /// <param name="reconnectionInterval">Milliseconds between retries.</param>
        public FileDownloader(int reconnections, int reconnectionInterval)
        {
            // Zero or negative counts fall back to 100, and an interval of 100 ms or less falls
            // back to 1000.
            this.reconnections = (reconnections > 0) ? reconnections : 100;
            this.reconnectionInterval = (reconnectionInterval > 100) ? reconnectionInterval : 1000;
        }

        /// <summary>
        /// Download a file, retrying on failure and firing progress and complete events when required.
        /// </summary>
        /// <param name="url">The URL of the file to download</param>
        /// <param name="downloadPath">The path locally to save the file to</param>
        public void Download(string url, string downloadPath)
        {
            // Removing an earlier file keeps stale bytes from being taken as a partial download of
            // this one, so only the first attempt can start from zero.
            if (File.Exists(downloadPath))
            {
                File.Delete(downloadPath);
            }
            short retry = 0;
            // The counter is incremented before the test, so at most reconnections - 1 attempts
            // run. With the defaults that is 1 to 99 attempts.
            while( (++retry) < reconnections )
            {
                // offset is zero or lenght of the pertial downloaded file
                long offset = (File.Exists(downloadPath)) ? new System.IO.FileInfo(downloadPath).Length : 0;
                // The length on disk is cast to int, so resume offsets above int.MaxValue (about 2
                // GB) do not fit.
                if( download(url, (int)offset, downloadPath))
                {
                    if (OnDownloadComplete != null)
                    {
                        // download completed, fire complete event
                        OnDownloadComplete();
                    }
                    break;
                }
                // Wait before retry
                Thread.Sleep(this.reconnectionInterval);
            }
            // After a success the loop breaks with retry still below reconnections, so the error
            // event fires only when every attempt failed.
            if ((retry == this.reconnections) && (OnDownloadError != null)) OnDownloadError();
        }

        /// <summary>
        /// Download a file in chunks, starting at the given offset and firing progress events
        /// </summary>
        /// <param name="url">The URL to download</param>
        /// <param name="downloadPath">The path of the locally saved file</param>
        private bool download(string url, int offset, string downloadPath)
        {
            Stream remoteStream = null, localStream = null;
            HttpWebRequest httpWebRequest = null;
            WebResponse httpWebResponse = null;
            int bytesSize = 0;
            long totalBytes = 0L;
            try
            {
                httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                
                httpWebRequest.Proxy = WebRequest.DefaultWebProxy;
                httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                // The one-hour limit applies to each read or write on the stream, not to the whole
                // transfer.
                httpWebRequest.ReadWriteTimeout = 3600000;

                // Ignore http 100/continue
                ServicePoint sp = ServicePointManager.FindServicePoint(httpWebRequest.RequestUri);
                // Turning this off stops the request from waiting for a 100-Continue reply. The
                // setting is on the shared ServicePoint, so it affects every request to the same
                // host.
                if (sp.Expect100Continue) {
                    sp.Expect100Continue = false;
                }

                if (offset > 0) {
                    // Asks the server for bytes from offset to the end, so the body holds only the
                    // missing tail.
                    httpWebRequest.AddRange(offset);
                }

                httpWebResponse = httpWebRequest.GetResponse();

                // A server that ignores the range sends the whole file, so start over from zero.
                if (offset > 0 && ((HttpWebResponse)httpWebResponse).StatusCode != HttpStatusCode.PartialContent) {
                    offset = 0;
                }

                // ContentLength is the length of this response only, or -1 when the server does
                // not send it. On a resume a known length is shifted by the offset so progress and
                // the check below count the whole file.
                long total = httpWebResponse.ContentLength;
                if(offset > 0){
                    totalBytes = offset;
                    if (total >= 0) total += offset;
                }

                remoteStream = httpWebResponse.GetResponseStream();
                // A resumed attempt appends to the partial file. A first attempt creates or
                // truncates it.
                localStream = new System.IO.FileStream(downloadPath, (offset > 0) ? FileMode.Append : FileMode.Create,
                                                       FileAccess.Write, FileShare.None);
                byte[] buffer = new byte[2048];
                while ((bytesSize = remoteStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    localStream.Write(buffer, 0, bytesSize);
                    totalBytes += bytesSize;

                    if (OnProgressUpdate != null)
                    {
                        // fire progress event
                        OnProgressUpdate(totalBytes, total);
                    }
                }
                // The attempt succeeds only when the bytes received match the expected total. If
                // ContentLength was -1, a stream that ends without error counts as complete.
                return (total < 0 || totalBytes == total);
            }
            catch (Exception e) {
                // Any exception becomes a false result, so the caller retries after the interval.
                Txt.logException(e);
                return false;
            }
            finally
            {
                if(remoteStream != null) remoteStream.Close();
                if(localStream != null) localStream.Close();
                if(httpWebResponse != null) httpWebResponse.Close();
            }
        }

    }
}
