/*
 * Finds and opens the patch archives stored beside a course, keyed by the number that follows
 * course.smdif in each file name. Open first closes any archives already held, then opens one
 * Smdif per index, and Close disposes them all. The reversed comparer makes enumeration yield the
 * highest-numbered patch first and the unnumbered one last.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DORDANOR.data.files
{
	public class SmdifManager: IEnumerable<Smdif> 
	{
		private class ReverseComparer: IComparer<Int32> 
		{
			public Int32 Compare(Int32 a, Int32 b) 
			{
				return (b).CompareTo(a);
			}
		}

		private SortedList<Int32,Smdif>	smdifs;

		public SmdifManager() 
		{
			this.smdifs = new SortedList<Int32,Smdif>(new ReverseComparer());
		}

		public void Open(string coursePath)
		{
			Open(coursePath, null);
		}

		public void Open(string coursePath, Dictionary<string,string> passwords) 
		{
			Close();

			string[] files = GetSmdifFilePaths(coursePath);

			foreach (string filePath in files) 
			{
				Int32 index = 0;
				// The index is whatever remains of the file name once the base name is removed. So
				// course.smdif gives an empty string and index 0, and course.smdif12 gives 12.
				// When two files parse to the same index, such as course.smdif7 and
				// course.smdif07, only the first one listed is kept.
				string tmp = Path.GetFileName(filePath).Replace(Smdif.PATCH_BASE_NAME, String.Empty);
				if (tmp == String.Empty || Int32.TryParse(tmp, out index)) 
				{
					if (!this.smdifs.ContainsKey(index)) 
					{
						string password = null;
						// Passwords are looked up by the full file path, not by the file name.
						if (passwords != null && passwords.ContainsKey(filePath)) 
						{
							password = passwords[filePath];
						}
						this.smdifs.Add(index, new Smdif(filePath, password));
					}
				}
			}
		}

		public void Close() 
		{
			if (this.smdifs.Count > 0) 
			{
				foreach (KeyValuePair<Int32,Smdif> kpv in this.smdifs) 
				{
					kpv.Value.DisposeArchive();
				}
				this.smdifs.Clear();
			}
		}

		public Boolean IsAnyOpened() 
		{
			foreach (KeyValuePair<Int32,Smdif> kpv in this.smdifs) 
			{
				if (kpv.Value.IsOpened()) 
				{
					return true;
				}
			}
			return false;
		}

		public Boolean lsAnySecured() 
		{
			foreach (KeyValuePair<Int32, Smdif> kpv in this.smdifs) 
			{
				if (kpv.Value.IsSecured()) 
				{
					return true;
				}
			}
			return false;
		}

		public Boolean ValidateSecuredPatches() 
		{
			foreach (KeyValuePair<Int32,Smdif> kpv in this.smdifs) 
			{
				// Fails only for a secured archive that has no course.xml entry. Unsecured
				// archives are not checked, and an empty manager passes.
				if (kpv.Value.IsSecured() && !kpv.Value.Dfis.SeekEntry("course.xml", false)) 
				{
					return false;
				}
			}
			return true;
		}

		public Int32 Count() 
		{
			return this.smdifs.Count;
		}

		public static string[] GetSmdifFilePaths(string coursePath) 
		{
			List<string> paths = new List<string>();
			// A path ending in course.smpak is replaced by its directory. Any other path is taken
			// as the directory itself, and a missing directory yields an empty array.
			if (coursePath.EndsWith("course.smpak")) 
			{
				coursePath = Path.GetDirectoryName(coursePath);
			}
			if (Directory.Exists(coursePath)) 
			{
				string[] tmp = Directory.GetFiles(coursePath, Smdif.PATCH_BASE_NAME+"*");
				foreach (var item in tmp) 
				{
					if (IsValidSmdifFileName(item)) 
					{
						paths.Add(item);
					}
				}
			}
			return paths.ToArray();
		}

		public static Dictionary<string,Int16> GetSmdifProductIds(string coursePath) 
		{
			Dictionary<string, Int16> productIdByPath = new Dictionary<string, Int16>();
			foreach (string path in GetSmdifFilePaths(coursePath)) 
			{
				Int16 productId = 0;
				if (!productIdByPath.ContainsKey(path) && DataInputStream.isArchiveSecured(path, out productId)) 
				{
					productIdByPath.Add(path, productId);
				}
			}
			return productIdByPath;
		}

		public static Boolean IsValidSmdifFileName(string fileName) 
		{
			if (string.IsNullOrEmpty(fileName)) 
			{
				return false;
			}
			// The $ anchor allows only digits after the base name, so course.smdif.bak is
			// rejected.
			string pattern = string.Format(".*{0}\\d*$", Smdif.PATCH_BASE_NAME);
			return Regex.IsMatch(fileName, pattern);
		}

		
		#region IEnumerable Members

		IEnumerator<Smdif> IEnumerable<Smdif>.GetEnumerator() 
		{
			return this.smdifs.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() 
		{
			return ((IEnumerable<Smdif>)this).GetEnumerator();
		}

		#endregion
	}
}
