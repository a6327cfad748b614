using System.IO;
using DORDANOR.data.files;

namespace DORDANOR.data.course
{
	public static partial class Media
	{
		/// <summary>
		/// The file of the given media id of a page, with its extension, or null when there is none.
		/// </summary>
		public static string seekForMedia(Storage storage, int itemId, string mediaId)
		{
			string name = Path.GetFileName(getMediaNameNoExtension(itemId, mediaId));
			foreach (string file in storage.listFiles(getMediaNameNoExtension(itemId, mediaId), false))
			{
				if (Path.GetFileNameWithoutExtension(file) == name) return file;
			}
			return null;
		}
	}
}
