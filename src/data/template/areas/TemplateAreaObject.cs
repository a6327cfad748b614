/*
 * An area type that has no font and renders as a plain box. In its selected template view it also
 * gets a move handle.
 */
using System;
using System.Text;
using DORDANOR.data.registry;
using DORDANOR.data.template.pieces;
using DORDANOR.visualize;
using DORDANOR.visualize.interfaces;

namespace DORDANOR.data.template.areas {
	public class
	TemplateAreaObject : TemplateArea {
		/// <summary>
		/// Always null, and assignments are ignored, so the font steps in the base class's styling,
		/// saving and cloning are skipped.
		/// </summary>
		public override TemplateFont font { get { return null; }
		                                    set { /*NOTHING*/ }}

		public TemplateAreaObject(AREATYPE t)
		: base(t) {
			size.init();
		}

		////

		public override void
		renderStyle(StringBuilder buf, ITemplateHost host) {
			string id = AreaType.getAreaIdFromType(this.type);

			Boolean selected = host.mode==Visualizer.MODE.EDIT
								&& host.selectedArea == this.type;

			// Outside the page context the size is forced to 44x44 and the change flag is
			// cleared so this is not saved as an edit.
			if (host.context != Visualizer.CONTEXT.ITEM) {
				/* while templates are displayed for organization
				 *       all objects are rendered at 44x44 pixels */
				this.size.width = 44;
				this.size.height = 44;
				this.size.changed = false;
			}

			// Opens the CSS block that `renderCommonStyle` fills and closes.
			buf.AppendFormat("div.{0} ", id).AppendLine()
				.AppendLine("{");
			buf.Append("  overflow: hidden;");

			renderCommonStyle(buf, host, id);

			// Placed after `renderCommonStyle` because it uses the `l` and `t` values computed
			// there. z-index 1001 keeps the handle above the selected area's 1000.
			if (selected && host.context == Visualizer.CONTEXT.TEMPLATE) {
				string path = host.data.storage.getTempFileRelative(
					"gadgets/moveGadget.gif");

				buf.AppendFormat("div.{0}_mv ", id).AppendLine()
					.AppendLine("{");
				buf.Append("  position: absolute;");
				buf.AppendFormat("  left: {0}px;", l - 2);
				buf.AppendFormat("  top: {0}px;", t - 2);
				buf.Append("  width: 15px;");
				buf.Append("  height: 15px;");
				buf.AppendFormat("  background-image: url('{0}');", path);
				buf.Append("  z-index: 1001;");
				buf.Append("  font-size: 1px;");
				buf.Append("  cursor: move;");
				buf.AppendLine().AppendLine("}");
			}
		}

		public override void
		renderDiv(StringBuilder buf, ITemplateHost host, string content) {
			string id = AreaType.getAreaIdFromType(this.type);

			buf.AppendFormat("<div id=`{0}` class=`{1}`",
					id, id);

			// Clicking and the optional hover outline are added only when choosing an area in the
			// template view.
			if (host.mode == Visualizer.MODE.SELECT
					&& host.context == Visualizer.CONTEXT.TEMPLATE)
			{
				buf.AppendFormat(" onclick=`edClick('{0}');`", id);
				buf.Append(" style=`cursor: hand;`");

				if (Reg.options.hoverAreas) {
					buf.Append(" onmouseover=`this.style.border = '1px dotted #FFA0A0';`");

					string border = "";
					if (frame != null) border = frame.ToString();

					// On mouse-out the border returns to the frame's border, or to none when there
					// is no frame.
					buf.AppendFormat(" onmouseout=`this.style.border = '{0}';`", 
						border);
				}
			}

			buf.AppendLine(">");

			if (content != null && content.Length > 0)
				buf.AppendLine(content);

			buf.Append("</div>");

			// The companion div is written under the same condition that makes the base class's
			// styling emit a `_2` rule.
			if ((alpha < 100 && color != null) || shadow != null) {
				buf.AppendFormat("<div class=`{0}_2` id=`{1}_2`></div>", 
					id, id).AppendLine();
			}

			// The move handle div matches the `_mv` style that `renderStyle` writes for the same
			// selected area.
			if (host.mode == Visualizer.MODE.EDIT
					&& host.context == Visualizer.CONTEXT.TEMPLATE
					&& host.selectedArea == this.type) {

				buf.AppendFormat("<div id=`{0}_mv` class=`{1}_mv` " +
					"onmousedown=`return mvMouseDown('{2}');`></div>",
					id, id, id).AppendLine();
			}
		}
	}
}
