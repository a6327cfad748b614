/*
 * Header-cell variant of the table cell, using the "th" tag. The inherited ToString, question and
 * answer rendering, and checks all use that tag. Its XML constructor reads every cell attribute
 * except width, so width stays 0 and is never written. Its edit view puts the double-click handler
 * on the cell itself and draws a green dashed box.
 */
using System;
using System.Xml;
using DORDANOR.visualize.components.framework;
using DORDANOR.data;
using DORDANOR.data.course.items;

namespace DORDANOR.visualize.components.table
{
	/// <summary>
	/// Mute component table cell. Support for align, rowspan, colspan and so on.
	/// </summary>
	public class TableCellHComponent : TableCellComponent
	{
		public const string TAG = "th";

		/// <summary>
		/// default constructor
		/// </summary>
		public TableCellHComponent()
			: base()
		{
			this.elementId = String.Format("tcell{0}", compId);
			// Replaces the base "td" tag; the inherited ToString and renderQuestion write whatever
			// tag holds.
			this.tag = TAG;
		}
		/// <summary>
		/// xml deserialization constructor
		/// </summary>
		public TableCellHComponent(System.Xml.XmlNode node)
			: this()
		{
			// load attributes
			if (node.Attributes != null)
			{
				// This constructor chains to this() rather than to the base XML constructor, so
				// attribute loading is repeated here; width is not read.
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
					// The same ToInt16 rules as in the base apply; out-of-range or non-numeric
					// text throws.
					this.colspan = System.Xml.XmlConvert.ToInt16(a.Value);
				}

				a = node.Attributes["rowspan"];
				if (a != null)
				{
					this.rowspan = System.Xml.XmlConvert.ToInt16(a.Value);
				}
			}

			// A deep copy, used by the inherited ToString and render methods as the cell's
			// children.
			this.content = node.Clone();
		}

		protected override void renderEdit()
		{
			// The double-click handler sits on the th element itself, and no width attribute is
			// emitted in edit mode.
			res.AppendFormat("<{0} id=`{1}` ondblclick=`edDblClick('{1}');`", tag, elementId);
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

			if (this.style != null && this.style.Length > 0)
			{
				res.AppendFormat(" style=`{0}`", escapeString(this.style));
			}

			if (this.className != null && this.className.Length > 0)
			{
				res.AppendFormat(" class=`{0}`", escapeString(this.className));
			}
			// The green border tells header cells apart from the red-brown border of data cells in
			// the editor.
			res.AppendFormat("><div id=`content` style=`border: dashed 1px {0}`>", "#40A040");

			if (content != null)
			{
				if (content.FirstChild != null)
					this.host.renderComponents(this.content, res);
				else
					res.Append("&#160;");
			}
			res.AppendFormat("</div></{0}>", tag);
		}
	}

}
