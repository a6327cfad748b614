/*
 * Moves a folder into the user's trash under the freedesktop.org layout. First it picks a name
 * that is free in both the files and info folders. Then it writes the .trashinfo record with the
 * original path and the deletion time. Only after that does it move the directory.
 */
using System;
using System.IO;

namespace DORDANOR.data.files.helpers
{
	/// <summary>
	/// Moves a folder to the desktop's trash (the freedesktop.org trash folder), from where the
	/// user can restore it.
	/// </summary>
	public static class RecycleBin
	{
		public static void Send(string dir)
		{
			string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
			// If XDG_DATA_HOME is unset or empty, ~/.local/share is used instead.
			if (String.IsNullOrEmpty(dataHome))
				dataHome = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share");
			string files = Path.Combine(dataHome, "Trash/files");
			string info = Path.Combine(dataHome, "Trash/info");
			Directory.CreateDirectory(files);
			Directory.CreateDirectory(info);

			// The trailing separator is trimmed so that GetFileName returns the folder's own name,
			// not an empty string.
			dir = Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar);
			string name = Path.GetFileName(dir);
			// Both folders are checked so the two entries share a name; if "Notes" is taken,
			// "Notes.2" and then "Notes.3" are tried.
			for (int i = 2; Directory.Exists(Path.Combine(files, name)) || File.Exists(Path.Combine(info, name + ".trashinfo")); i++)
				name = Path.GetFileName(dir) + "." + i;

			File.WriteAllText(Path.Combine(info, name + ".trashinfo"), String.Format("[Trash Info]\nPath={0}\nDeletionDate={1:yyyy-MM-ddTHH:mm:ss}\n",
				Uri.EscapeUriString(dir), DateTime.Now));
			Directory.Move(dir, Path.Combine(files, name));
		}
	}
}
