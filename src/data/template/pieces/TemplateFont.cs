/*
 * Describes one template font (color, family, point size, style flags and alignment), with
 * defaults, loading and saving as XML attributes, and CSS output. Every public setter raises the
 * changed flag, so calling init from the default constructor leaves a new font marked changed. The
 * copy constructor writes fields directly and leaves the flag false. Style flags are stored in XML
 * as space-separated words, written by getStyle and read back by setStyle.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;

namespace DORDANOR.data.template.pieces
{
	public class TemplateFont
	{
		private bool _changed;

		private HtmlColor _color;
		private string _family;
		private float _sizeInPoints;
		private FontStyle _style;
		private DORDANOR.data.template.areas.ALIGN _align;

		public bool changed
		{
			get { return _changed; }
			set
			{
				_changed = value;
			}
		}

		public HtmlColor color
		{
			get { return _color; }
			set { 
				_color = value;
				_changed = true;
			}
		}

		public string family
		{
			get { return _family; }
			set { 
				_family = value;
				_changed = true;
			}
		}

		public float sizeInPoints
		{
			get { return _sizeInPoints; }
			set { 
				_sizeInPoints = value;
				_changed = true;
			}
		}

		/// <summary>
		/// Converts points to CSS pixels at 96 per 72; 10 pt gives 13.33, rounded to 13, and 12 pt
		/// gives 16.
		/// </summary>
		public int sizeInPixels
		{
			get { return (int)Math.Round(_sizeInPoints * 96.0 / 72.0); }
		}

		public FontStyle style
		{
			get { return _style; }
			set { 
				_style = value;
				_changed = true;
			}
		}

		public DORDANOR.data.template.areas.ALIGN align
		{
			get { return _align; }
			set { 
				_align = value;
				_changed = true;
			}
		}

		public TemplateFont() : base()
		{
			init();
		}

		public TemplateFont(TemplateFont prototype) :base()
		{
			// A null color on the prototype stays null here; it does not fall back to the default
			// black.
			if (prototype.color != null)
			{
				_color = new HtmlColor(prototype.color);
			}
			_family = prototype.family;
			_sizeInPoints = prototype.sizeInPoints;
			_style = prototype.style;
			_align = prototype.align;

		}

		public void init()
		{
			// default values
			color = new HtmlColor("#000000");
			family = "Arial";
			sizeInPoints = 10;
			style = FontStyle.Regular;
			align = DORDANOR.data.template.areas.ALIGN.LEFT;
		}

		/// <summary>
		/// Only attributes present on the element overwrite current values, so missing ones keep
		/// their defaults or earlier values; each overwrite goes through a setter and marks the
		/// font changed.
		/// </summary>
		public void load(XmlReader reader)
		{
			string t = reader.GetAttribute("color");
			if (t != null)
			{
				color = new HtmlColor(t);
			}

			t = reader.GetAttribute("size");
			if (t != null)
			{
				// XmlConvert parses without regard to culture, matching the format that save
				// writes.
				sizeInPoints = (float)XmlConvert.ToDouble(t);
			}

			t = reader.GetAttribute("family");
			if (t != null)
			{
				family = t;
			}

			t = reader.GetAttribute("style");
			if (t != null)
			{
				setStyle(t);
			}

			t = reader.GetAttribute("align");
			if (t != null)
			{
				setAlign(t);
			}
		}

		public void save(XmlTextWriter xml, string tagName)
		{
			xml.WriteStartElement(tagName);
			xml.WriteAttributeString("color", color.ToString());
			xml.WriteAttributeString("size", XmlConvert.ToString(sizeInPoints));
			xml.WriteAttributeString("family", family);
			xml.WriteAttributeString("style", getStyle());
			xml.WriteAttributeString("align", getAlign());
			xml.WriteEndElement();
		}

		public string getAlign()
		{
			return DORDANOR.data.template.areas.Align.ToString(align);
		}

		public void setAlign(string t)
		{
			align = DORDANOR.data.template.areas.Align.FromString(t);
		}

		/// <summary>
		/// Each set flag adds its word plus a trailing space, for example "bold italic "; Regular
		/// yields an empty string.
		/// </summary>
		public string getStyle()
		{
			string res = "";

			if ((style & FontStyle.Bold) > 0)
			{
				res += "bold ";
			}
			if ((style & FontStyle.Italic) > 0)
			{
				res += "italic ";
			}
			if ((style & FontStyle.Strikeout) > 0)
			{
				res += "strikeout ";
			}
			if ((style & FontStyle.Underline) > 0)
			{
				res += "underline ";
			}

			return res;
		}

		/// <summary>
		/// Matches substrings after lowercasing, so any order or casing works and unknown words are
		/// ignored; starting from Regular keeps old flags from carrying over.
		/// </summary>
		public void setStyle(string t)
		{
			style = FontStyle.Regular;

			t = t.ToLower();
			if (t.IndexOf("bold") != -1)
			{
				style |= FontStyle.Bold;
			}
			if (t.IndexOf("italic") != -1)
			{
				style |= FontStyle.Italic;
			}
			if (t.IndexOf("strikeout") != -1)
			{
				style |= FontStyle.Strikeout;
			}
			if (t.IndexOf("underline") != -1)
			{
				style |= FontStyle.Underline;
			}
		}

		public override string ToString()
		{
			StringBuilder res = new StringBuilder();
			res.AppendFormat("'{0}', {1}pt", family, sizeInPoints);
			return res.ToString();
		}

		/// <summary>
		/// Appends CSS declarations from the fields, each prefixed by two spaces, and uses the
		/// rounded pixel size rather than points.
		/// </summary>
		public void renderStyle(StringBuilder res)
		{
			res.AppendFormat("  color: {0};", _color);
			res.AppendFormat("  font-family: {0};", _family);
			res.AppendFormat("  font-size: {0}px;", sizeInPixels);
			if ((_style & FontStyle.Bold) > 0)
			{
				res.Append("  font-weight: bold;");
			}
			if ((_style & FontStyle.Italic) > 0)
			{
				res.Append("  font-style: italic;");
			}

			if ((_style & FontStyle.Strikeout) > 0)
			{
				res.Append("  text-decoration: line-through;");
			}

			if ((_style & FontStyle.Underline) > 0)
			{
				res.Append("  text-decoration: underline;");
			}
		}
	}
}
