/*
 * Renders a Flash movie as an object element with param children and a nested embed element that
 * repeats the same settings. Callers set properties and arguments, and ToString builds the markup
 * from them. reset returns everything except loop to its defaults and empties the argument
 * dictionary. Arguments become one FlashVars string of name=value pairs joined by &, and sizes can
 * be scaled against the width of a RESOLUTION value.
 */
using System.Collections.Generic;
using System.Text;
using DORDANOR.visualize.interfaces;

namespace DORDANOR.visualize.helpers
{
	public class TagFlash : ITag
	{
		private RESOLUTION res;
		/// <summary>
		/// setArguments stores the caller's dictionary here by reference, so reset and addArgument
		/// then change that dictionary.
		/// </summary>
		private Dictionary<string, string> args;

		public int width
		{
			get { return _width; }
			set { _width = value; }
		}
		private int _width;

		public int height
		{
			get { return _height; }
			set { _height = value; }
		}
		private int _height;

		public int space
		{
			get { return _space; }
			set { _space = value; }
		}
		private int _space;

		public int scaleBase
		{
			get { return _scaleBase; }
			set { _scaleBase = value; }
		}
		private int _scaleBase;

		public string id
		{
			get { return _id; }
			set { _id = value; }
		}
		private string _id;

		public string src
		{
			get { return _src; }
			set { _src = value; }
		}
		private string _src;

		public string class2
		{
			get { return _class2; }
			set { _class2 = value; }
		}
		private string _class2;

		public string style
		{
			get { return _style; }
			set { _style = value; }
		}
		private string _style;

		public bool border
		{
			get { return _border; }
			set { _border = value; }
		}
		private bool _border;

		public bool transparent
		{
			get { return _transparent; }
			set { _transparent = value; }
		}
		private bool _transparent;

		public bool autoplay
		{
			get { return _autoplay; }
			set { _autoplay = value; }
		}
		private bool _autoplay;

		public bool loop
		{
			get { return _loop; }
			set { _loop = value; }
		}
		private bool _loop;

		public string ondblclick
		{
			get { return _ondblclick; }
			set { _ondblclick = value; }
		}
		private string _ondblclick;

		/// <summary>
		/// The argument dictionary is created before reset, which clears it and sets the defaults.
		/// </summary>
		public TagFlash(string id, RESOLUTION res)
		{
			this.res = res;
			args = new Dictionary<string, string>();
			reset(id);
		}

		/// <summary>
		/// loop is not reset and keeps its earlier value, while transparent and autoplay go back to
		/// true.
		/// </summary>
		public void reset(string id)
		{
			args.Clear();
			this.id = id;
			this.width = 0;
			this.height = 0;
			this.scaleBase = 0;
			this.space = 0;
			this.src = null;
			this.border = false;
			this.transparent = true;
			this.autoplay = true;
			this.ondblclick = null;
			this.class2 = null;
			this.style = null;
		}

		public void setSize(int w, int h)
		{
			this.width = w;
			this.height = h;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			string args = getArguments();
			int w = width;
			int h = height;
			// Both sides scale by the same width ratio, and integer division truncates. With width
			// 400 and scaleBase 800, a resolution width of 1024 gives 400*1024/800 = 512.
			if (scaleBase > 0)
			{
				w = w * Resolutions.getWidth(res) / scaleBase;
				h = h * Resolutions.getWidth(res) / scaleBase;
			}

			// object
			sb.Append("<object classid=`clsid:D27CDB6E-AE6D-11cf-96B8-444553540000`");
			sb.Append(" codebase=`http://fpdownload.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=8,0,0,0`");
			// Size attributes appear only when both values are positive; otherwise both are left
			// out.
			if (w > 0 && h > 0)
			{
				sb.AppendFormat(" width=`{0}` height=`{1}`", w, h);
			}
			sb.AppendFormat(" id=`{0}`", id);
			if (class2 != null)
			{
				sb.AppendFormat(" class=`{0}`", class2);
			}
			// style is appended raw after the built-in vertical-align, border and margin
			// declarations, all inside one style attribute.
			sb.Append(" style=`vertical-align: middle; ");
			if (border)
			{
				sb.Append(" border: 1px solid Black;");
			}
			if (space > 0)
			{
				sb.AppendFormat(" margin: {0}px;", space);
			}
			if (style != null)
			{
				sb.Append(style);
			}
			sb.Append("`");
			if (ondblclick != null)
			{
				sb.AppendFormat(" ondblclick=`{0}`", ondblclick);
			}
			sb.AppendLine(">");

			// param
			sb.AppendFormat("<param name=`movie` value=`{0}` />", src).AppendLine();
			sb.AppendLine("<param name=`allowScriptAccess` value=`sameDomain` />");
			sb.AppendLine("<param name=`quality` value=`autohigh` />");
			sb.AppendLine("<param name=`menu` value=`false`/>");
			if (transparent)
			{
				// The object param and the embed attribute both use "transparent" for
				// the same flag.
				sb.AppendLine("<param name=`wmode` value=`transparent` />");
			}
			if (!autoplay)
			{
				sb.AppendLine("<param name=`play` value=`false` />");
			}
			// args here is the local string, which is null when the dictionary is empty, so no
			// FlashVars param or attribute is written in that case.
			if (args != null)
			{
				sb.AppendFormat("<param name=`FlashVars` value=`{0}` />", getArguments()).AppendLine();
			}
			sb.AppendLine("<param name=`SeamlessTabbing` value=`true` />");
			// Bool formatting writes True or False here and in the embed loop attribute.
			sb.AppendFormat("<param name=`loop` value=`{0}` />", loop).AppendLine();

			// embed
			sb.AppendFormat("<embed src=`{0}`", src);
			// The embed element repeats the object params as attributes, and its name repeats the
			// object id.
			sb.Append(" allowScriptAccess=`sameDomain`");
			sb.Append(" quality=`autohigh`");
			sb.Append(" menu=`false`");
			if (transparent)
			{
				sb.Append(" wmode=`transparent`");
			}
			if (!autoplay)
			{
				sb.Append(" play=`false`");
			}
			sb.AppendFormat(" loop=`{0}`", loop);
			if (args != null)
			{
				sb.AppendFormat(" FlashVars=`{0}`", args);
			}
			if (w > 0 && h > 0)
			{
				sb.AppendFormat(" width=`{0}` height=`{1}`", w, h);
			}
			sb.AppendFormat(" name=`{0}` type=`application/x-shockwave-flash`", id);
			sb.AppendLine(" pluginspace=`http://www.macromedia.com/go/getflashplayer`/>");
			sb.Append("</object>");
			return sb.ToString();
		}

		/// <summary>
		/// Returns null, not an empty string, when there are no arguments; keys and values are
		/// written exactly as stored.
		/// </summary>
		private string getArguments()
		{
			StringBuilder sb = new StringBuilder();
			if (args.Count > 0)
			{
				foreach (KeyValuePair<string, string> pair in args)
				{
					if (sb.Length > 0)
					{
						sb.Append("&");
					}
					sb.AppendFormat("{0}={1}", pair.Key, pair.Value);
				}
			}
			else
			{
				return null;
			}
			return sb.ToString();
		}

		/// <summary>
		/// The dictionary is replaced by reference, not copied; passing null makes addArgument,
		/// reset and ToString throw.
		/// </summary>
		public void setArguments(Dictionary<string, string> args)
		{
			this.args = args;
		}

		public void addArgument(string name, string value)
		{
			// Dictionary.Add throws ArgumentException when the name is already present, so each
			// name can be added only once between resets.
			args.Add(name, value);
		}

		public void addArgument(string name, int value)
		{
			// The number is stored as its decimal text.
			args.Add(name, value.ToString());
		}
	}
}
