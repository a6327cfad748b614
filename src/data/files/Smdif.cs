/*
 * Wraps one patch archive file. The constructor opens it through DataInputStream with an optional
 * password, and the other members report whether the stream exists, whether it is secured and what
 * its product id is, until DisposeArchive releases the stream and clears the path.
 */
using System;

namespace DORDANOR.data.files
{
	public class Smdif
	{
		public const string PATCH_BASE_NAME = "course.smdif";
		public const string BAK_SUFFIX = ".bak";
		

		private string path;
		public string Path
		{
			get { return path; }
		}

		private DataInputStream dfis;
		public DataInputStream Dfis
		{
			get { return dfis; }
		}

		public Int16 ProductId
		{
			get { return dfis != null ? dfis.productId : (Int16)0; }
		}

		public Smdif(string path, string password) 
		{
			this.path = path;
			this.dfis = DataInputStream.createInputStream(path, password);
		}

		public Boolean IsOpened() 
		{
			return this.dfis != null;
		}

		public Boolean IsSecured() 
		{
			return (this.dfis != null && this.dfis.secured);
		}

		public void DisposeArchive() 
		{
			this.path = String.Empty;
			if (this.dfis != null) 
			{
				this.dfis.DisposeArchive();
				this.dfis = null;
			}
		}
	}
}
