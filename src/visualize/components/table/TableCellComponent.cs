/*
 * Represents a table cell that keeps its attributes in fields and its child markup as a copy of
 * its own XML node. ToString rebuilds the tag from those fields, appending the children only on
 * request. The question and answer views emit the same cell and let the host render the nested
 * components inside it. The edit view wraps the children in a dashed box that opens the editor on
 * double-click. checkDefinition reports span values below 1.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using DORDANOR.visualize.components.framework;
using DORDANOR.data;
using DORDANOR.data.course.items;

namespace DORDANOR.visualize.components.table
{
	/// <summary>
	/// Mute component table cell. Support for align, rowspan, colspan and so on.
	/// </summary>
	public class TableCellComponent : ComplexComponent
	{
		public const string TAG = "td";

		/// <summary>
		/// CSS Style
		/// </summary>
		public string style;

		/// <summary>
		/// CSS class name
		/// </summary>
		public string className;

		/// <summary>
		/// column alignment
		/// </summary>
		public string align;

		/// <summary>
		/// row alignment
		/// </summary>
		public string valign;

		/// <summary>
		/// vertical column count
		/// </summary>
		public int rowspan;

		/// <summary>
		/// horizontal column count
		/// </summary>
		public int colspan;

		/// <summary>
		/// width in percents
		/// </summary>
		public short width;

		/// <summary>
		/// default constructor
		/// </summary>
		public TableCellComponent()
			: base()
		{
			this.elementId = String.Format("tcell{0}", compId);
			this.tag = TAG;

			// Spans default to 1 and width to 0; 0 means no width, and ToString then omits the
			// attribute.
			rowspan = 1;
			colspan = 1;

			align = null;
			valign = null;
			style = null;
			className = null;
			content = null;

			width = 0;
		}
		/// <summary>
		/// xml deserialization constructor
		/// </summary>
		public TableCellComponent(System.Xml.XmlNode node)
			: this()
		{
			// load attributes
			if (node.Attributes != null)
			{
				System.Xml.XmlAttribute a;


				a = node.Attributes["style"];
				if (a != null)
				{
					this.style = a.Value;
				}

				a = node.Attributes["class"];
				if (a != null)
				{
					this.className = a.Value;
				}

				a = node.Attributes["align"];
				if (a != null)
				{
					this.align = a.Value;
				}

				a = node.Attributes["valign"];
				if (a != null)
				{
					this.valign = a.Value;
				}

				a = node.Attributes["colspan"];
				if (a != null)
				{
					// ToInt16 throws on non-numeric text or values outside the short range; 0 or
					// negative values pass here and are flagged later by checkDefinition.
					this.colspan = System.Xml.XmlConvert.ToInt16(a.Value);
				}

				a = node.Attributes["rowspan"];
				if (a != null)
				{
					this.rowspan = System.Xml.XmlConvert.ToInt16(a.Value);
				}

				a = node.Attributes["width"];
				if (a != null)
				{
					// The percent sign is stripped before parsing: "50%" and "50" both give 50.
					this.width = System.Xml.XmlConvert.ToInt16(a.Value.Replace("%", string.Empty));
				}
			}

			// A deep copy of the whole node is kept. ToString uses only its InnerXml, since the
			// attributes are re-emitted from the fields.
			this.content = node.Clone();
		}

		/// <summary>
		/// xml serialization
		/// </summary>
		public override string ToString(bool appendContent)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("<{0}", tag);

			if (this.align != null)
			{
				// Serialisation escapes through TableComponent.escapeAttributeValue, while the
				// render methods use escapeString.
				sb.AppendFormat(" align=`{0}`", TableComponent.escapeAttributeValue(this.align));
			}

			if (this.valign != null)
			{
				sb.AppendFormat(" valign=`{0}`", TableComponent.escapeAttributeValue(this.valign));
			}

			// Only spans above 1 are written. The default 1 is restored on reload, and a 0 or
			// negative span is likewise omitted and reloads as 1.
			if (this.colspan > 1)
			{
				sb.AppendFormat(" colspan=`{0}`", this.colspan);
			}

			if (this.rowspan > 1)
			{
				sb.AppendFormat(" rowspan=`{0}`", this.rowspan);
			}

			if (this.width > 0)
			{
				// A width of 50 is written back as width="50%", the form the XML constructor
				// strips again.
				sb.AppendFormat(" width=`{0}%`", this.width);
			}

			if (this.style != null && this.style.Length > 0)
			{
				sb.AppendFormat(" style=`{0}`", TableComponent.escapeAttributeValue(this.style));
			}

			if (this.className != null && this.className.Length > 0)
			{
				sb.AppendFormat(" class=`{0}`", TableComponent.escapeAttributeValue(this.className));
			}

			sb.Append(">");

			// With appendContent false, only an empty start and end tag pair is emitted. Backticks
			// in values and content are escaped, since all backticks become double quotes below.
			if (content != null)
			{
				if (appendContent)
					sb.Append(content.InnerXml.Replace("`", "&#96;"));
			}

			sb.AppendFormat("</{0}>", tag);
			sb.Replace("`", "\"");
			return sb.ToString();
		}

		protected override void renderQuestion()
		{
			res.AppendFormat("<{0} id=`{1}`", tag, elementId);
			if (this.align != null)
			{
				res.AppendFormat(" align=`{0}`", escapeString(this.align));
			}

			if (this.valign != null)
			{
				res.AppendFormat(" valign=`{0}`", escapeString(this.valign));
			}

			if (this.colspan > 1)
			{
				res.AppendFormat(" colspan=`{0}`", this.colspan);
			}

			if (this.rowspan > 1)
			{
				res.AppendFormat(" rowspan=`{0}`", this.rowspan);
			}

			if (this.width > 0)
			{
				res.AppendFormat(" width=`{0}%`", this.width);
			}

			if (this.style != null && this.style.Length > 0)
			{
				res.AppendFormat(" style=`{0}`", escapeString(this.style));
			}

			if (this.className != null && this.className.Length > 0)
			{
				res.AppendFormat(" class=`{0}`", escapeString(this.className));
			}
			res.Append(">");

			if (content != null)
			{
				// Nested components are rendered by the host into the same buffer, so they land
				// between the opening and closing tags.
				this.host.renderComponents(this.content, res);
			}

			res.AppendFormat("</{0}>", tag);
		}
		protected override void renderAnswer()
		{
			// The cell holds no answer, so the answer view is the question view.
			renderQuestion();
		}
		protected override void renderEdit()
		{
			res.AppendFormat("<{0} id=`{1}`", tag, elementId);
			if (this.align != null)
			{
				res.AppendFormat(" align=`{0}`", escapeString(this.align));
			}

			if (this.valign != null)
			{
				res.AppendFormat(" valign=`{0}`", escapeString(this.valign));
			}

			if (this.colspan > 1)
			{
				res.AppendFormat(" colspan=`{0}`", this.colspan);
			}

			if (this.rowspan > 1)
			{
				res.AppendFormat(" rowspan=`{0}`", this.rowspan);
			}

			if (this.width > 0)
			{
				res.AppendFormat(" width=`{0}%`", this.width);
			}

			if (this.style != null && this.style.Length > 0)
			{
				res.AppendFormat(" style=`{0}`", escapeString(this.style));
			}

			if (this.className != null && this.className.Length > 0)
			{
				res.AppendFormat(" class=`{0}`", escapeString(this.className));
			}
			// The inner div carries the double-click handler, which passes this cell's elementId
			// to edDblClick.
			res.AppendFormat("><div id=`content` style=`border: dashed 1px {0}` ondblclick=`edDblClick('{1}');`>", "#A04040", this.elementId);

			if (content != null)
			{
				// An empty cell gets a non-breaking space so the dashed box has content to
				// double-click; when content is null, the div stays empty.
				if (content.FirstChild != null)
					this.host.renderComponents(this.content, res);
				else
					res.Append("&#160;");
			}
			res.AppendFormat("</div></{0}>", tag);
		}

		/// <summary>
		/// see base.
		/// </summary>
		public override bool isInteractive
		{
			get
			{
				return false;
			}
		}

		public override string[] checkDefinition(ItemBody item, List<string> usedMediaFiles)
		{
			var error = new List<string>();
			// Messages are localized format strings that take the cell's elementId.
			if (this.rowspan < 1)
				error.Add(string.Format(Txt.get("component.error.table-rowspan-min"), elementId));
			if (this.colspan < 1)
				error.Add(string.Format(Txt.get("component.error.table-colspan-min"), elementId));
			return error.ToArray();
		}
	}

}
