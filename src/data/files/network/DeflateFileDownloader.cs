/*
 * Streams a zip archive from a URL and unpacks it on the fly into a directory, keeping only
 * entries whose names SmdifManager.IsValidSmdifFileName accepts. Download reads the response as a
 * ZipInputStream and writes each kept entry to a file named after it. It reports through three
 * events: progress after each buffer, completion once every entry is handled, and error on any
 * exception inside the try block, which is also logged with Txt.logException. The response is
 * closed in every case.
 */
using System;
using System.Net;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace DORDANOR.data.files.network
{
    public class DeflateFileDownloader
    {
        public event ProgressUpdateCallback OnProgressUpdate;

        public event DownloadCompleteCallback OnDownloadComplete;

        public event DownloadErrorCallback OnDownloadError;

        /// <summary>
        /// Download a file in chuncks
        /// </summary>
        /// <param name="url">File URL</param>
        /// <param name="downloadDir">Directory to save the file</param>
        public void Download(string url, string downloadDir)
        {
            // A missing directory throws ArgumentException to the caller before the try block, so
            // OnDownloadError is not raised for it.
            if (!Directory.Exists(downloadDir)) {
                throw new ArgumentException();
            }
            WebResponse httpWebResponse = null;
            long totalBytes = 0L;
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);

                httpWebRequest.Proxy = WebRequest.DefaultWebProxy;
                httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                // Allows 3,600,000 ms, one hour, for reads and writes on the response stream.
                httpWebRequest.ReadWriteTimeout = 3600000;

                // Ignore http 100/continue
                ServicePoint sp = ServicePointManager.FindServicePoint(httpWebRequest.RequestUri);
                if (sp.Expect100Continue) {
                    // The setting lives on the shared ServicePoint for this URI, so it also
                    // applies to later requests to the same host.
                    sp.Expect100Continue = false;
                }

                httpWebResponse = httpWebRequest.GetResponse();

                using (ZipInputStream zipStream = new ZipInputStream(httpWebResponse.GetResponseStream()))
                {
                    ZipEntry archiveEntry;
                    // GetNextEntry positions the stream at the entry's data, so the Read loop
                    // below returns only that entry's bytes and stops at its end.
                    while ((archiveEntry = zipStream.GetNextEntry()) != null) {
                        // Check if file is included in database file
                        if (SmdifManager.IsValidSmdifFileName(archiveEntry.Name)) {
                            // Set download complete file path
                            string fileName = Path.Combine(downloadDir, archiveEntry.Name);

                            // Delete file if exists
                            if (File.Exists(fileName)) { File.Delete(fileName); }

                            // Save file
                            using (FileStream writer = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None)){
                                int bytesRead = 0;
                                byte[] buffer = new byte[2048];
                                while ((bytesRead = zipStream.Read(buffer, 0, buffer.Length)) > 0) {
                                    writer.Write(buffer, 0, bytesRead);
                                    // totalBytes keeps running across all entries, while the
                                    // second argument is the current entry's size. After a
                                    // 3,000-byte entry, the first 2,048 bytes of the next entry
                                    // report 5,048 against that entry's size alone.
                                    totalBytes += bytesRead;

                                    if (OnProgressUpdate != null) {
                                        // fire progress event
                                        OnProgressUpdate(totalBytes, (int)archiveEntry.Size);
                                    }
                                }
                            }
                        }
                    }
                }
                if (OnDownloadComplete != null) {
                    OnDownloadComplete();
                }
            }
            catch (Exception e) {
                Txt.logException(e);
                if (OnDownloadError != null) {
                    OnDownloadError();
                }
            }
            finally {
                if(httpWebResponse != null) {
                    httpWebResponse.Close();
                }
            }
        }
    }
}
