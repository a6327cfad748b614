/*
 * Holds the width, align, valign and style attributes of a colgroup element, read from an XmlNode
 * or set directly, and writes them back as a self-closing tag. IsEmpty reports whether all four
 * are empty.
 */
using System;
using System.Security;
using System.Text;
using System.Xml;

namespace DORDANOR.visualize.components.table
{
	public class TableColgroupTag
	{
		public const string TAG = "colgroup";

		public string style;
		public string align;
		public string valign;
		public string width;

		public TableColgroupTag()
		{
			style= string.Empty;
			align= string.Empty;
			valign= string.Empty;
			width= string.Empty;
		}

		public TableColgroupTag(XmlNode node)
		: this()
		{
			// An absent attribute keeps the empty default, which ToString and IsEmpty treat as
			// unset.
			if (node.Attributes != null)
			{
				XmlAttribute attrib;
				attrib = node.Attributes["width"];
				if(attrib != null) width = attrib.Value;

				attrib = node.Attributes["align"];
				if(attrib != null) align = attrib.Value;

				attrib = node.Attributes["valign"];
				if(attrib != null) valign = attrib.Value;

				attrib = node.Attributes["style"];
				if(attrib != null) style = attrib.Value;
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("<{0}", TAG);
			if(width != string.Empty) sb.AppendFormat(" width=`{0}`", EscapeAttr(width));
			if(align != string.Empty) sb.AppendFormat(" align=`{0}`", EscapeAttr(align));
			if(valign != string.Empty) sb.AppendFormat(" valign=`{0}`", EscapeAttr(valign));
			if(style != string.Empty) sb.AppendFormat(" style=`{0}`", EscapeAttr(style));
			sb.Append("/>");
			// Backticks stand in for double quotes while the tag is built. EscapeAttr turns any
			// backtick inside a value into &#96;, so this Replace only touches delimiters; width
			// 50% gives <colgroup width="50%"/>.
			return sb.Replace("`", "\"").ToString();
		}

		private static string EscapeAttr(string value)
		{
			return SecurityElement.Escape(value).Replace("`", "&#96;");
		}

		public bool IsEmpty()
		{
			if(style != string.Empty
				|| align != string.Empty
				|| valign != string.Empty
				|| width != string.Empty)
			{
				return false;
			}
			return true;
		}
	}
}
