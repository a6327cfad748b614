using System;

namespace DORDANOR.visualize.helpers
{
	/// <summary>
	/// Page resolutions, in ascending size (templates walk them in this order).
	/// </summary>
	public enum RESOLUTION
	{
		RES_UNKNOWN = -1,
		RES_512 = 0,
		RES_640 = 1,
		RES_720 = 2,
		RES_800 = 3,
		RES_1024 = 4
	}

	/// <summary>
	/// Sizes of the page resolutions, all 4:3.
	/// </summary>
	public static class Resolutions
	{
		private static readonly int[] widths = { 512, 640, 720, 800, 1024 };

		public static int getWidth(RESOLUTION resolution)
		{
			return widths[(int)resolution];
		}

		public static int getHeight(RESOLUTION resolution)
		{
			return getWidth(resolution) * 3 / 4;
		}

		/// <summary>
		/// Throws IndexOutOfRangeException for a width that is no resolution.
		/// </summary>
		public static RESOLUTION fromWidth(int width)
		{
			int index = Array.IndexOf(widths, width);
			if (index < 0)
			{
				throw new IndexOutOfRangeException("No resolution of width " + width);
			}
			return (RESOLUTION)index;
		}

		public static RESOLUTION fromString(string width)
		{
			int value;
			if (!Int32.TryParse(width, out value) || Array.IndexOf(widths, value) < 0)
			{
				return RESOLUTION.RES_UNKNOWN;
			}
			return fromWidth(value);
		}
	}
}
