/*
 * Holds the constants for the course archive format: file names and the extension, the archive
 * identifier, eight-character chunk tags, two format numbers and the archive flags.
 */
using System;
using System.Windows.Forms;
using DORDANOR.data.course;
using DORDANOR.visualize.helpers;


namespace DORDANOR.data.files
{
	public class DataFile
	{
		public const string EXTENSION = ".smpak";
		public const string ARCH_NAME = "course.smpak";
		public const string ARCH_BAK_NAME = "course.bak";

		public const string TEMP_NAME = "course.tmp";
		public const string DELETED_NAME = "deleted.txt";
		public const string ARCH_ID = "-SMArch-";
		public const string DATA_CHUNK = "DataChnk";
		public const string ENTRIES_CHUNK = "EntrChnk";
		public const string NAMES_CHUNK = "NameChnk";
		public const string HASH_CHUNK = "HashChnk";

		public const short ARCH_FORMAT_1 = 0x0101;
		public const short ARCH_FORMAT_2 = 0x0200;
		/// <summary>
		/// Flag values can be combined; for example, LOCKED | SECURED gives 0x0003.
		/// </summary>
		[Flags]
		public enum ARCHFLAGS : short
		{
			LOCKED = 0x0001,
			SECURED = 0x0002
		}
	}
}
