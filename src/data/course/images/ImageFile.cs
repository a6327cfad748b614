using System.Collections.Generic;
using System.IO;
using System.Text;
using DORDANOR.data.files;
using DORDANOR.data.template.areas;
using DORDANOR.visualize.helpers;

namespace DORDANOR.data.course.images
{
	/// <summary>
	/// Properties for the <see cref="ImagesCollection"/> items.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Id={id}, GroupId={groupId}, Name={name}")]
	public class ImageFile
	{
		/// <summary>Directory to store IMAGES in storage</summary>
		public const string PATH = "images/";

		#region variables

		Dictionary<RESOLUTION, string> files;
		Storage storage;
		PropertyHelper prop;

		#endregion

		#region property-access

		/// <summary>
		/// Anny potential listeners should bocome notified
		/// </summary>
		public bool changed
		{
			get { return prop.changed; }
			set { prop.changed = value; }
		}


		int _id;
		/// <summary>
		/// Image ID
		/// </summary>
		public int id
		{
			get
			{
				return _id;
			}
			set
			{
				prop.set(ref _id, value);
			}
		}

		string _name;
		/// <summary>
		/// Name of the image (ImageName tag)
		/// </summary>
		public string name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		int _groupId;
		/// <summary>
		/// Image group number (ImgGrp tag)
		/// </summary>
		public int groupId
		{
			get
			{
				return _groupId;
			}
			set
			{
				prop.set(ref _groupId, value);
			}
		}

		bool _shuffle;
		/// <summary>
		/// Shuffle image number (ImageShuffle tag)
		/// </summary>
		public bool shuffle
		{
			get
			{
				return _shuffle;
			}
			set
			{
				prop.set(ref _shuffle, value);
			}
		}


		private string fullPath
		{
			get
			{
				// Five-digit zero-padded id, so id 42 gives "images/00042". deleteImage matches
				// files by this prefix plus "_".
				return PATH + this._id.ToString("00000");
			}
		}

		public ImageFile(Storage stor)
        {
			prop = new PropertyHelper();
			storage = stor;
			_name = "";
            _id = 0;
			_groupId = 0;
			files = new Dictionary<RESOLUTION, string>();
		}

		public void setFileName(RESOLUTION r, string file)
		{
			// Empty names and unknown resolutions are ignored. Adding a resolution that is already
			// present throws, because Dictionary.Add rejects duplicate keys.
			if (file == null || file == "" || r == RESOLUTION.RES_UNKNOWN) return;

			// Names are stored lower-cased, so lookups by path use the lower-case form.
			files.Add(r, file.ToLower());
		}
		#endregion

		/// <summary>
		/// Returns the img tag for the image in the given resolution and
		/// stores the image size in the area, if given.
		/// </summary>
		public string render(RESOLUTION resolution, TemplateAreaObject area)
		{
			string temp = storage.getTempFileAbsolute(getPath(resolution), false);

			if (temp == null)
				return null;

			// Used when the file's size cannot be read.
			int width = 20, height = 20;

			using (ImageInfo inf = new ImageInfo(temp))
			{
				if (inf.check())
				{
					width = inf.Width; height = inf.Height;
				}
			}

			if (area != null)
			{
				area.size.width = width;
				area.size.height = height;
				// The size was set from the file, not by the user, so it is not marked as a
				// change.
				area.size.changed = false;
			}

			StringBuilder imgTag = new StringBuilder();

			imgTag.AppendFormat("<img src=`{0}` border=`0` width=`{1}` height=`{2}`/>", Path.GetFileName(temp), width, height);

			// The format uses backticks so no quotes need escaping; they become double quotes
			// here.
			imgTag.Replace("`", "\"");

			return imgTag.ToString();
		}

		/// <summary>
		/// Returns true if the image is available under the given resolution,
		/// false otherwise
		/// </summary>
		public bool isAvailable(RESOLUTION r)
		{
			return files.ContainsKey(r);
		}

		/// <summary>
		/// Delete all the image files for current image (all resolutions)
		/// </summary>
		public int deleteImage()
		{
			string fp = fullPath;

			// This local array hides the files field; the return value counts the deleted storage
			// files, not the resolution entries.
			string[] files = storage.listFiles(fp + "_", true);
			foreach (string file in files)
			{
				storage.delete(file);
			}

			return files.Length;
		}

		/// <summary>
		/// Returns the image for the film format
		/// </summary>
		/// <param name="resolution"></param>
		/// <returns> The image ref - which can now be unlocked </returns>
		public System.Drawing.Image getImage(DORDANOR.visualize.helpers.RESOLUTION resolution)
		{
			try
			{
				return getImage2(resolution);
			}
			catch (System.OutOfMemoryException e)
			{
				Txt.logException(e);
				// One retry after a forced collection. A second OutOfMemoryException is passed on
				// to the caller.
				System.GC.Collect();
				return getImage2(resolution);
			}
		}

		/// <summary>
		/// Returns the image for the film format
		/// </summary>
		/// <param name="resolution"></param>
		/// <returns> The image ref - which can now be unlocked </returns>
		private System.Drawing.Image getImage2(DORDANOR.visualize.helpers.RESOLUTION resolution)
		{
			try
			{
				System.Drawing.Image img;
				using (Stream stream = storage.getInputStream(getPath(resolution), false))
				{
					if (stream != null)
					{
						var fStream = stream as FileStream;
						if (fStream != null)
						{
							// Loading by file name means the image keeps that file open until the
							// image is disposed.
							img = System.Drawing.Image.FromFile(fStream.Name);
						}
						else
						{
							// Image.FromStream needs the stream to stay open while the image is
							// used, so the data is copied to a memory stream the image keeps.
							MemoryStream memStream = new MemoryStream();
							stream.CopyTo(memStream);
							memStream.Position = 0;
							img = System.Drawing.Image.FromStream(memStream);
						}
						stream.Close();
					}
					else
					{
						img = null;
					}
				}
				return img;
			}
			catch (System.ArgumentException e)
			{
				Txt.logException(e);
				return null;
			}
		}

		/// <summary>
		/// Returns the local relative path to the given file name.
		/// </summary>
		/// <param name="r"> </param>
		public string getPath(DORDANOR.visualize.helpers.RESOLUTION r)
		{
			return PATH + getFileName(r);
		}

		/// <summary>
		/// Return the actual file name to load
		/// </summary>
		/// <param name="r"> </param>
		public string getFileName(DORDANOR.visualize.helpers.RESOLUTION r)
		{
			// A missing resolution falls back to the next smaller one down to 512. For example,
			// 1024 can give 800, then 720, and so on; null means no smaller file is present.
			switch (r)
			{
				case RESOLUTION.RES_512:
					if (isAvailable(r))
					{
						string fileName;
						files.TryGetValue(r, out fileName);
						return fileName;
					}
					else
					{
						return null;
					}
				case RESOLUTION.RES_640:
					if (isAvailable(r))
					{
						string fileName;
						files.TryGetValue(r, out fileName);
						return fileName;
					}
					else
					{
						return getFileName(RESOLUTION.RES_512);
					}
				case RESOLUTION.RES_720:
					if (isAvailable(r))
					{
						string fileName;
						files.TryGetValue(r, out fileName);
						return fileName;
					}
					else
					{
						return getFileName(RESOLUTION.RES_640);
					}
				case RESOLUTION.RES_800:
					if (isAvailable(r))
					{
						string fileName;
						files.TryGetValue(r, out fileName);
						return fileName;
					}
					else
					{
						return getFileName(RESOLUTION.RES_720);
					}
				case RESOLUTION.RES_1024:
					if (isAvailable(r))
					{
						string fileName;
						files.TryGetValue(r, out fileName);
						return fileName;
					}
					else
					{
						return getFileName(RESOLUTION.RES_800);
					}
			}
			return null;
		}

		/// <summary>
		/// Keeps only the smallest available resolution (up to 800).
		/// </summary>
		public void minimize()
		{
			// Checks from smallest upward; the first one found becomes the only entry. If none up
			// to 800 is present, all entries stay.
			if (minimize2(RESOLUTION.RES_512))
				return;
			if (minimize2(RESOLUTION.RES_640))
				return;
			if (minimize2(RESOLUTION.RES_720))
				return;
			minimize2(RESOLUTION.RES_800);
		}

		private bool minimize2(RESOLUTION res)
		{
			if (isAvailable(res))
			{
				string fileName = files[res];
				// Other resolutions are only dropped from this map; their files stay in storage.
				files.Clear();
				files.Add(res, fileName);
				return true;
			}
			return false;
		}

		public override string ToString()
		{
			return string.Format("{0}: {1}", this._id, this._name);
		}

		public string[] listFiles()
		{
			List<string> fi = new List<string>();

			foreach (string fileName in this.files.Values)
			{
				fi.Add(PATH + fileName);
			}

			return fi.ToArray();
		}
	}
}
