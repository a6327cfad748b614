using System;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.visualize.helpers
{
	/// <summary>
	/// The arrow that points from a label to the spot it names: drawn above or below the label's
	/// box, at its left or right edge. Stored in the label's "arrow" attribute as "top-left" etc.
	/// </summary>
	public static class LabelArrow
	{
		public enum TYPE
		{
			NONE,
			TOP_LEFT,
			TOP_RIGHT,
			BOTTOM_LEFT,
			BOTTOM_RIGHT
		}

		public static string TypeToString(TYPE type)
		{
			return type == TYPE.NONE ? string.Empty : type.ToString().ToLower().Replace('_', '-');
		}

		/// <summary>
		/// Accepts the stored form ("top-left") and the upper case one of the labels form
		/// ("TOP-LEFT"); anything else is no arrow.
		/// </summary>
		public static TYPE TypeFromString(string str)
		{
			TYPE type;
			if (str == null || !Enum.TryParse(str.Trim().Replace('-', '_'), true, out type))
				return TYPE.NONE;
			return type;
		}

		public static bool IsTop(TYPE type)
		{
			return type == TYPE.TOP_LEFT || type == TYPE.TOP_RIGHT;
		}

		public static bool IsBottom(TYPE type)
		{
			return type == TYPE.BOTTOM_LEFT || type == TYPE.BOTTOM_RIGHT;
		}

		/// <summary>
		/// The arrow image of the type, taken out to the course's temporary folder; empty for no
		/// arrow or no host.
		/// </summary>
		public static string GetDefaultArrowFileName(IComponentHost host, TYPE type)
		{
			if (type == TYPE.NONE || host == null)
				return string.Empty;
			return host.data.storage.getTempFileRelative(string.Format("gadgets/arrow_{0}.gif", type.ToString().ToLower()));
		}

		public static string GetArrowDiv(string fileName, TYPE type)
		{
			if (type == TYPE.NONE || string.IsNullOrEmpty(fileName))
				return string.Empty;
			string side = (type == TYPE.TOP_LEFT || type == TYPE.BOTTOM_LEFT) ? "left" : "right";
			return string.Format("<div style=`text-align:{0}; line-height:0px;`><img src=`{1}`/></div>", side, fileName);
		}
	}
}
