/*
 * Builds the HTML that embeds a Flash FLV player for one video. A caller sets the properties and
 * extra flashvars, then calls ToString to produce the markup. The output is two object elements
 * inside IE conditional comments: IE uses the first one, which carries a classid and a movie
 * param, while other browsers see that one closed and use the second, which carries a data
 * attribute. Both share the same params. Each of the flvUrl, playback range, autoplay, full
 * screen, loop and OSD settings becomes a flashvars key, and extra arguments override these keys.
 * reset restores every property to its default and empties the extra arguments.
 */
using System;
using System.Collections.Generic;
using System.Media;
using System.Text;
using DORDANOR.visualize.interfaces;

namespace DORDANOR.visualize.helpers
{
	public class TagFlashFLV : ITag
	{


		/// <summary>
		/// The width of this resolution serves as the scaling reference when scaleBase is positive.
		/// </summary>
		RESOLUTION res;	// resolution of screen to count relative size


		/// <summary>
		/// These extra flashvars are merged over the built-in ones in ToString, and they win on
		/// duplicate keys.
		/// </summary>
		Dictionary<string, string> args;


		#region properties

		int _width;
		public int width { 
			get { return _width; }
			set { _width = value; }
		}
		
		int _height;
		public int height { 
			get { return _height; }
			set { _height = value; }
		}

		int _space;
		public int space { 
			get { return _space; }
			set { _space = value; }
		}
		
		/// <summary>
		/// When positive, the width and height are treated as sized for a screen this wide and are
		/// rescaled to the current resolution. Zero means no scaling.
		/// </summary>
		int _scaleBase;
		public int scaleBase { 
			get { return _scaleBase; }
			set { _scaleBase = value; }
		}

		
		string _id;
		public string id { 
			get { return _id; }
			set { _id = value; }
		}

		string _src;
		public string src { 
			get { return _src; }
			set { _src = value; }
		}

		string _class2;
		public string class2 { 
			get { return _class2; }
			set { _class2 = value; }
		}


		string _style;
		public string style { 
			get { return _style; }
			set { _style = value; }
		}

		bool _border;
		public bool border { 
			get { return _border; }
			set { _border = value; }
		}
		
		bool _autoplay;
		public bool autoplay { 
			get { return _autoplay; }
			set { _autoplay = value; }
		}
	
		bool _loop;
		public bool loop { 
			get { return _loop; }
			set { _loop = value; }
		}	
		
		string _ondblclick;
		public string ondblclick { 
			get { return _ondblclick; }
			set { _ondblclick = value; }
		}
		
		bool _allowFullScreen;
		public bool allowFullScreen { 
			get { return _allowFullScreen; }
			set { _allowFullScreen = value; }
		}
	
		string _playerPath;
		public string playerPath { 
			get { return _playerPath; }
			set { _playerPath = value; }
		}

		
		double _playStart;
		public double playStart { 
			get { return _playStart; }
			set { _playStart = value; }
		}
		
		double _playEnd;
		public double playEnd { 
			get { return _playEnd; }
			set { _playEnd = value; }
		}


		// Show the OSD (time control)?
		bool _timeOSD;
		public bool TimeOSD
		{ 
			get { return _timeOSD; }
			set { _timeOSD = value; }
		}


		#endregion
		public TagFlashFLV(string id, RESOLUTION res)
		{
			this.res = res;
			reset(id);
		}
		
		#region interface methods

		/// <summary>
		/// The extra-arguments dictionary is replaced with a new empty one rather than cleared, so
		/// a dictionary handed in through setArguments is left untouched.
		/// </summary>
		public void reset(string id) {
			this.id = id;
			width = 0;
			height = 0;
			scaleBase = 0;
			space = 0;
			src = null;
			border = false;
			autoplay = false;
			ondblclick = null;
			class2 = null;
			style = null;
			playerPath = string.Empty;
			playStart = 0;
			playEnd = 0;
			args = new Dictionary<string, string>();
			loop = false;
			TimeOSD = false;
				
		}
			
		public void setSize(int w, int h) {
			width = w; 
			height = h;
		}
		
		public override string ToString() {
			StringBuilder str = new StringBuilder();
			int w = width;
			int h = height;
			// Both sides are scaled by the screen width, multiplying before the integer division.
			// For example, 400x300 with scaleBase 800 on a 1024-wide screen gives 512x384.
			if (scaleBase > 0) {
				w = w * Resolutions.getWidth(res) / scaleBase;
				h = h * Resolutions.getWidth(res) / scaleBase;
			}
			string src = this.src;
			if (!string.IsNullOrEmpty(src)) {
				// Only absolute paths with a separator are turned into a Uri; other paths are kept
				// as given. AbsolutePath gives the escaped path without scheme or host.
				Uri uri;
				if ((src.Contains("\\") || src.Contains("/")) && Uri.TryCreate(src, UriKind.Absolute, out uri)) {
					// fix filename for URI
					src = uri.AbsolutePath;
				}
			}
			// The first object is what IE uses. Other browsers skip past it through the
			// conditional comment and read the second object below, so both need the same id,
			// size, style and double-click handler.
			str.AppendFormat("<object id=\"{0}\" name=\"{0}\" type=\"application/x-shockwave-flash\" pluginspage=\"http://www.macromedia.com/go/getflashplayer\" classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" width=\"{1}\" height=\"{2}\"", id, w, h);
			str.AppendFormat(" style=\"{0}\"", getStyle());
			if (ondblclick != null)
				str.AppendFormat(" ondblclick=\"{0}\"", ondblclick);
			str.AppendLine(">");
			str.AppendFormat("<param name=\"movie\" value=\"{0}\" />", playerPath);
			str.AppendLine("<!--[if !IE]> -->");
			str.AppendLine("</object>");
			str.AppendFormat("<object id=\"{0}\" name=\"{0}\" type=\"application/x-shockwave-flash\" pluginspage=\"http://www.macromedia.com/go/getflashplayer\" width=\"{1}\" height=\"{2}\" data=\"{3}\"", id, w, h, playerPath);
			str.AppendFormat(" style=\"{0}\"", getStyle());
			if (ondblclick != null)
				str.AppendFormat(" ondblclick=\"{0}\"", ondblclick);
			str.AppendLine(">");
			str.AppendLine("<!-- <![endif]-->");
			str.AppendLine("<param name=\"bgcolor\" value=\"#ffffff\" />");
			str.AppendLine("<param name=\"quality\" value=\"best\" />");
			str.AppendLine("<param name=\"menu\" value=\"false\" />");
			str.AppendLine("<param name=\"scale\" value=\"exactfit\" />");
			str.AppendLine("<param name=\"wmode\" value=\"window\" />");
			str.AppendLine("<param name=\"allowScriptAccess\" value=\"always\" />");
			// loop is written as the boolean's text, True or False, and no line break follows.
			str.AppendFormat("<param name=\"loop\" value=\"{0}\" />", loop);
			// The allowFullScreen param is always true. The property only decides the
			// flvFullScreen flashvar.
			str.AppendLine("<param name=\"allowFullScreen\" value=\"true\" />");
			Dictionary<string, string> createArgs = new Dictionary<string, string>();
			createArgs.Add("flvUrl", src);
			// Commas are turned into dots so the player always gets a dot decimal separator; for
			// example, 1,5 becomes 1.5.
			createArgs.Add("flvPlayStart", playStart.ToString().Replace(',', '.'));
			createArgs.Add("flvPlayEnd", playEnd.ToString().Replace(',', '.'));
			createArgs.Add("flvSound", "1");
			createArgs.Add("flvAutoPlay", autoplay ? "1" : "0");
			createArgs.Add("flvFullScreen", allowFullScreen ? "1" : "0");
			createArgs.Add("flvLoop", loop ? "1" : "0");
			createArgs.Add("flvOSD", (TimeOSD) ? "1" : "0");
			// Keys already in the built-in set are overwritten, and new keys are appended.
			foreach (KeyValuePair<string, string> i in args) {
				if (createArgs.ContainsKey(i.Key)) {
					createArgs[i.Key] = i.Value;
				} else
					createArgs.Add(i.Key, i.Value);
			}
			str.AppendFormat("<param name=\"flashvars\" value=\"{0}\" />", getArguments(createArgs));
			str.AppendLine("</object>");
			return str.ToString();
		}
			
		/// <summary>
		/// The result is key=value pairs joined with &amp;. For example, {a:1, b:2} gives
		/// "a=1&amp;b=2", and an empty dictionary gives an empty string.
		/// </summary>
		private string getArguments(Dictionary<string, string> args) {
			StringBuilder str = new StringBuilder();
			if (args.Count > 0) {
				foreach (KeyValuePair<string, string> i in args) {
					if (str.Length > 0)
						str.Append("&");
					str.AppendFormat("{0}={1}", i.Key, i.Value);
				}
			} else return string.Empty;
			return str.ToString();
		}
		
		/// <summary>
		/// The caller's dictionary is kept by reference, so later addArgument calls change that
		/// same dictionary.
		/// </summary>
		public void setArguments(Dictionary<string, string> args) {
			this.args = args;
		}
		
		/// <summary>
		/// An existing key gets its value replaced, and a new key is added.
		/// </summary>
		public void addArgument(string name, string value) {
			if (args.ContainsKey(name))
				args[name] = value;
			else args.Add(name, value);
		}
			
		/// <summary>
		/// Each built-in part starts with a space, and the custom style is appended last. For
		/// example, border with space 5 and no style gives " border: 1px solid Black; margin:
		/// 5px;".
		/// </summary>
		private string getStyle() {
			StringBuilder str = new StringBuilder();
			if (border) {
				str.Append(" border: 1px solid Black;");
			}
			if (space > 0) {
				str.AppendFormat(" margin: {0}px;", space);
			}
			if (style != null)
				str.Append(style);
			return str.ToString();
		}
		#endregion
	}
}
