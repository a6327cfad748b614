using System;
using DORDANOR.data.course.items;
using DORDANOR.data.files;

namespace DORDANOR.data.course {
	/// <summary>
	/// Class that provides access to storege of fill banks.
	/// </summary>
	public static class Fill {
		/// <summary>
		/// Folder inside the given course storage that holds the fill bank files.
		/// </summary>
		public const String PATH = "fills/";
		public static String[] getPathList(Storage storage) {
			return storage.listFiles(PATH, true);
		}
	}
}
