/*
 * Callback types through which a download reports progress, completion and failure.
 */
namespace DORDANOR.data.files.network
{
	public delegate void ProgressUpdateCallback(long bytesRead, long totalBytes);

	public delegate void DownloadCompleteCallback();

	public delegate void DownloadErrorCallback();
}
