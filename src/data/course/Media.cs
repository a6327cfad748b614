using System;
using System.IO;

namespace DORDANOR.data.course
{
	/// <summary>
	/// Names and kinds of the media files of pages: "media/" + the page number in five digits +
	/// a one-letter media id + the extension, e.g. media/00042a.mp3.
	/// </summary>
	public static partial class Media
	{
		public enum TYPE
		{
			IMAGE,
			AUDIO,
			VIDEO,
			OTHER
		}

		public static string getMediaNameNoExtension(int itemId)
		{
			return "media/" + itemId.ToString("00000");
		}

		public static string getMediaNameNoExtension(int itemId, string mediaId)
		{
			return getMediaNameNoExtension(itemId) + mediaId;
		}

		/// <summary>
		/// The media id of a page's media file name, e.g. "b" for "00042b.jpg".
		/// </summary>
		public static string getMediaIdFromFileName(string fileName)
		{
			if (String.IsNullOrEmpty(fileName)) return null;
			return Path.GetFileNameWithoutExtension(fileName).TrimStart('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
		}

		public static string getNextMediaId(string mediaId)
		{
			return ((char)(mediaId[0] + 1)).ToString();
		}

		public static TYPE getFileType(string fileName)
		{
			if (String.IsNullOrEmpty(fileName)) return TYPE.OTHER;
			switch (Path.GetExtension(fileName).ToLower())
			{
				case ".jpg":
				case ".jpeg":
				case ".gif":
				case ".png":
				case ".bmp":
					return TYPE.IMAGE;
				case ".mp3":
				case ".wav":
				case ".wma":
				case ".ogg":
				case ".mid":
					return TYPE.AUDIO;
				case ".avi":
				case ".wmv":
				case ".mpg":
				case ".mpeg":
				case ".mp4":
				case ".flv":
				case ".swf":
					return TYPE.VIDEO;
			}
			return TYPE.OTHER;
		}

		public static bool isImageFile(string fileName)
		{
			return getFileType(fileName) == TYPE.IMAGE;
		}

		public static bool isAudioFile(string fileName)
		{
			return getFileType(fileName) == TYPE.AUDIO;
		}

		public static bool isVideoFile(string fileName)
		{
			return getFileType(fileName) == TYPE.VIDEO;
		}
	}
}
