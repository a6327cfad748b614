using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;

namespace DORDANOR.visualize.helpers
{
	/// <summary>
	/// Reads the size of an image, or of a Flash movie from its header.
	/// </summary>
	public class ImageInfo : IDisposable
	{
		private Stream stream;
		public int Width;
		public int Height;

		public ImageInfo(string path)
		{
			try
			{
				stream = File.OpenRead(path);
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		public ImageInfo(Stream stream)
		{
			this.stream = stream;
		}

		/// <summary>
		/// Reads the size; false when the file is missing or is neither an image nor a movie.
		/// </summary>
		public bool check()
		{
			if (stream == null)
			{
				return false;
			}
			try
			{
				byte[] head = new byte[8];
				int read = stream.Read(head, 0, 8);
				if (read == 8 && (head[0] == 'F' || head[0] == 'C') && head[1] == 'W' && head[2] == 'S')
				{
					return checkMovie(head[0] == 'C');
				}
				stream.Seek(-read, SeekOrigin.Current);
				using (Image image = Image.FromStream(stream, false, false))
				{
					Width = image.Width;
					Height = image.Height;
				}
				return true;
			}
			catch (ArgumentException)
			{
				return false;
			}
			catch (IOException)
			{
				return false;
			}
		}

		/// <summary>
		/// The frame rectangle of a movie: bit fields in twips after the 8-byte header (zlib
		/// compressed from there on in a "CWS" movie).
		/// </summary>
		private bool checkMovie(bool compressed)
		{
			Stream body = stream;
			if (compressed)
			{
				stream.ReadByte();
				stream.ReadByte();
				body = new DeflateStream(stream, CompressionMode.Decompress, true);
			}
			byte[] rect = new byte[17];
			if (body.Read(rect, 0, rect.Length) < 1)
			{
				return false;
			}
			int bits = rect[0] >> 3;
			int[] values = new int[4];
			int position = 5;
			for (int i = 0; i < 4; i++)
			{
				for (int b = 0; b < bits; b++, position++)
				{
					values[i] = (values[i] << 1) | ((rect[position / 8] >> (7 - position % 8)) & 1);
				}
			}
			Width = (values[1] - values[0]) / 20;
			Height = (values[3] - values[2]) / 20;
			return true;
		}

		public void Dispose()
		{
			if (stream != null)
			{
				stream.Dispose();
				stream = null;
			}
		}
	}
}
