/*
 * Holds one text label placed by percentage coordinates and renders it as an absolutely positioned
 * HTML div, with an optional arrow above or below. A label is built from arguments or from an XML
 * node on top of the defaults set by Reset. Backticks stand in for double quotes while the markup
 * is built and are swapped in at the end. Static helpers convert between percentages and pixels
 * and escape label text for HTML and reverse that escaping.
 */
using System;
using System.Text;
using System.Xml;
using System.Drawing;

using DORDANOR.data.files.helpers;
using DORDANOR.forms.components.labels;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.visualize.helpers
{
	public class TagLabel : IEquatable<TagLabel>
	{
		public const string TAG = "label";
		public const string DEFAULT_FONT_NAME = "Arial";
		public const int DEFAULT_FONT_SIZE = 12;

		private int x;
		public int X
		{
			get { return x; }
			// The setter clamps to 0..100. The constructors write the field directly, so an
			// out-of-range value can still be stored, and IsValid rejects it.
			set { x = Math.Max(0, Math.Min(100, value)); }
		}

		private int y;
		public int Y
		{
			get { return y; }
			set { y = Math.Max(0, Math.Min(100, value)); }
		}

		private string text;
		public string Text
		{
			get { return text; }
			set { text = value.Trim(); }
		}

		private int padding;
		public int Padding
		{
			get { return padding; }
			set { padding = value; }
		}

		private int border;
		public int Border
		{
			get { return border; }
			set { border = value; }
		}

		private string bgColor;
		public string BgColor
		{
			get { return bgColor; }
			set { bgColor = value.Trim(); }
		}

		private string borderColor;
		public string BorderColor
		{
			get { return borderColor; }
			set { borderColor = value.Trim(); }
		}

		private int opacity;
		public int Opacity
		{
			get { return opacity; }
			set { opacity = Math.Max(0, Math.Min(100, value)); }
		}

		private bool bgTransparent;
		public bool BgTransparent
		{
			get { return bgTransparent; }
			set { bgTransparent = value; }
		}

		private LabelArrow.TYPE arrowType;
		public LabelArrow.TYPE ArrowType
		{
			get { return arrowType; }
			set { arrowType = value; }
		}

		private string onClick;
		public string OnClick
		{
			get { return onClick; }
			set { onClick = value; }
		}

		private string onDblClick;
		public string OnDblClick
		{
			get { return onDblClick; }
			set { onDblClick = value; }
		}

		private bool visible;
		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		private int fontSize;
		public int FontSize
		{
			get { return fontSize; }
			// A zero or negative size falls back to DEFAULT_FONT_SIZE.
			set { fontSize = value > 0 ? value : DEFAULT_FONT_SIZE; }
		}

		public TagLabel(int x, int y, int padding, int border, string text)
		{
			Reset();
			this.x = x;
			this.y = y;
			this.padding = padding;
			this.border = border;
			this.text = text.Trim();
		}

		/// <summary>
		/// Missing attributes keep the values from Reset. A malformed number or boolean makes
		/// XmlConvert throw. Font size, visibility and click handlers are never read from XML.
		/// </summary>
		public TagLabel(XmlNode node)
		{
			Reset();

			if(node.Attributes != null)
			{
				XmlAttribute a;

				a = node.Attributes["x"];
				if(a != null)
				{
					x = XmlConvert.ToInt32(a.Value);
				}

				a = node.Attributes["y"];
				if(a != null)
				{
					y = XmlConvert.ToInt32(a.Value);
				}

				a = node.Attributes["padding"];
				if(a != null)
				{
					padding = XmlConvert.ToInt16(a.Value);
				}

				a = node.Attributes["border"];
				if(a != null)
				{
					border = XmlConvert.ToInt16(a.Value);
				}

				a = node.Attributes["bg-color"];
				if(a != null)
				{
					bgColor = a.Value.Trim();
				}

				a = node.Attributes["bg-transparent"];
				if(a != null)
				{
					bgTransparent = XmlConvert.ToBoolean(a.Value);
				}

				a = node.Attributes["opacity"];
				if(a != null)
				{
					opacity = XmlConvert.ToInt16(a.Value);
				}

				a = node.Attributes["border-color"];
				if(a != null)
				{
					borderColor = a.Value.Trim();
				}

				a = node.Attributes["arrow"];
				if(a != null)
				{
					arrowType = LabelArrow.TypeFromString(a.Value);
				}
			}

			text = node.InnerText.Trim();
		}

		public override string ToString()
		{
			return ToString(string.Empty);
		}

		public string ToString(string arrowFileName)
		{
			return ToString(arrowFileName, false);
		}

		public string ToString(IComponentHost host)
		{
			return ToString(host, false);
		}

		public string ToString(IComponentHost host, bool ctrlMode)
		{
			string arrowFileName = LabelArrow.GetDefaultArrowFileName(host, arrowType);
			return ToString(arrowFileName, ctrlMode);
		}

		/// <summary>
		/// An invisible label renders as an empty string. In ctrlMode the label is placed at 0,0
		/// with a move cursor, ignoring its own coordinates. Empty colors fall back to a black
		/// border and a white background.
		/// </summary>
		public string ToString(string arrowFileName, bool ctrlMode)
		{
			if(!visible)
			{
				return string.Empty;
			}

			int		labelX = ctrlMode ? 0 : x,
					labelY = ctrlMode ? 0 : y;

			string	arrowDiv = LabelArrow.GetArrowDiv(arrowFileName, arrowType),
					border_color = borderColor != string.Empty ? borderColor : "#000000",
					bg_color = bgColor != string.Empty ? bgColor : "#FFFFFF";

			StringBuilder builder = new StringBuilder();

			// outer div
			builder.AppendFormat("<div style=`position:absolute; left:{0}%; top:{1}%;", labelX, labelY);

			// opacity
			if(opacity < 100)
			{
				// Opacity is only written when it is below 100, using the alpha filter syntax.
				builder.AppendFormat(" filter:alpha(opacity={0});", opacity);
			}

			builder.Append("`>");

			// render top arrow (if present)
			if(LabelArrow.IsTop(arrowType))
			{
				builder.Append(arrowDiv);
			}

			// The top arrow is placed before the inner div and the bottom arrow after it, both
			// inside the positioned outer div.
			builder.AppendFormat("<div style=`", new object[0]);

			builder.AppendFormat(" text-align:left; font-family:{0}; font-size:{1}px;", DEFAULT_FONT_NAME, fontSize);

			// padding
			builder.AppendFormat(" padding:{0}px;", padding);

			// cursor
			builder.AppendFormat(" cursor:{0};", ctrlMode ? "all-scroll" : "default");

			// border + border-color
			builder.AppendFormat(" border:{0}px outset {1};", border, border_color);

			// bg-color
			if(!bgTransparent)
			{
				builder.AppendFormat(" background-color:{0};", bg_color);
			}

			builder.Append("`");

			// onclick, ondblclick
			if(onClick != string.Empty)
			{
				builder.AppendFormat(" onclick=`{0}`", onClick);
			}

			if(onDblClick != string.Empty)
			{
				builder.AppendFormat(" ondblclick=`{0}`", onDblClick);
			}

			builder.Append(">");
			// Text is escaped as entities, spaces become &nbsp;, and newlines become <br>.
			// UnescapeLabelText reverses these steps in the opposite order.
			builder.Append(EscapeLabelText(text));
			builder.Append("</div>");

			// render bottom arrow (if present)
			if(LabelArrow.IsBottom(arrowType))
			{
				builder.Append(arrowDiv);
			}

			builder.Append("</div>");

			// return
			return builder.Replace('`', '"').ToString();
		}

		/// <summary>
		/// Sets the defaults that both constructors start from: visible, at 0,0, opacity 100,
		/// default font size, no arrow, and empty strings. The empty strings match the string.Empty
		/// checks in ToString. bgTransparent is not touched.
		/// </summary>
		public void Reset()
		{
			visible = true;
			x = 0;
			y = 0;
			padding = 0;
			text = string.Empty;
			border = 0;
			onClick = string.Empty;
			onDblClick = string.Empty;
			bgColor = string.Empty;
			borderColor = string.Empty;
			opacity = 100;
			fontSize = DEFAULT_FONT_SIZE;
			arrowType = LabelArrow.TYPE.NONE;
		}

		/// <summary>
		/// A label counts as valid when both coordinates are within 0..100 and its text is not
		/// empty.
		/// </summary>
		public bool IsValid()
		{
			if(x < 0 || x > 100)
			{
				return false;
			}

			if(y < 0 || y > 100)
			{
				return false;
			}

			if(text == string.Empty)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Equality only compares position, so two labels at the same x and y are equal even when
		/// their text differs.
		/// </summary>
		public bool Equals(TagLabel label)
		{
			if(x != label.x)
			{
				return false;
			}

			if(y != label.y)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// For example, 50% of a width of 640 gives 320 px. Integer division truncates the result.
		/// </summary>
		public static Point PercentageToPxLocation(int prcX, int prcY, Size hostSize)
		{
			int pxX = prcX * hostSize.Width / 100;
			int pxY = prcY * hostSize.Height / 100;

			return new Point(pxX, pxY);
		}

		public static Point PxToPercentageLocation(int realX, int realY, Size hostSize)
		{
			// For example, 321 px on a width of 640 gives 32100/640 = 50 after truncation. A host
			// width or height of zero throws DivideByZeroException.
			int prcX = realX * 100 / hostSize.Width;
			int prcY = realY * 100 / hostSize.Height;

			return new Point(prcX, prcY);
		}

		public static string EscapeLabelText(string str)
		{
			if(str == null)
			{
				return string.Empty;
			}

			// trim
			str = str.Trim();

			// escape xml first
			str = XmlHelper.escapeEntities(str);

			// replace spaces
			str = str.Replace(" ", "&nbsp;");

			// show multiline text
			str = str.Replace(Environment.NewLine, "<br>");

			return str;
		}

		public static string UnescapeLabelText(string str)
		{
			if(str == null)
			{
				return string.Empty;
			}

			// trim
			str = str.Trim();

			// unescape new line text
			str = str.Replace("<br>", Environment.NewLine);

			// unescape all this spaces
			str = str.Replace("&nbsp;", " ");
			// Entities are unescaped last. If they were unescaped first, an escaped "&amp;nbsp;"
			// would become "&nbsp;" and then be turned into a space.
			str = XmlHelper.unescapeEntities(str);

			// done
			return str;
		}

		public TagLabel Clone()
		{
			// A shallow copy is enough, since every field is a value type, an enum or an immutable
			// string.
			TagLabel t = MemberwiseClone() as TagLabel;

			return t;
		}
	}
}
