/*
 * Renders a text template area as CSS and HTML for the visualizer. renderStyle writes the area's
 * rule, plus rules for a move handle and a resize handle when the area is selected while editing a
 * template. renderDiv writes the matching div with click, hover or editing hooks that depend on
 * the host's mode and context. In that same template-editing case it also adds the handle divs, so
 * they pick up the handle rules.
 */
using System;
using System.Text;
using DORDANOR.data.template.pieces;
using DORDANOR.visualize;
using DORDANOR.visualize.interfaces;

namespace DORDANOR.data.template.areas
{
  public class TemplateAreaText : TemplateArea
  {
    #region <members>
    private TemplateFont _font;
    public override TemplateFont font
    {
      get { return _font; }
      // Assigning a font marks the area as changed.
      set { _font = value; _changed = true; }
    } // public override TemplateFont font

    #endregion </members>

    #region <constructors>
    public TemplateAreaText(AREATYPE t) : base(t)
    {
      _font = new TemplateFont();
    }
    #endregion </constructors>

    #region <functions>
    public override void renderStyle(StringBuilder buf, ITemplateHost host)
    {
      string areaId = AreaType.getAreaIdFromType(type);
      bool isSelected = (host.mode == DORDANOR.visualize.Visualizer.MODE.EDIT && host.selectedArea == type);
      buf.AppendFormat("div.{0} ", areaId).AppendLine().AppendLine("{");
      buf.Append("  overflow: auto;");
      renderCommonStyle(buf, host, areaId);
      if (isSelected)
      {
        if (host.context == DORDANOR.visualize.Visualizer.CONTEXT.TEMPLATE)
        {
          // Both handles are 15 px squares drawn above the content at z-index 1001. With l = 100,
          // t = 50 and a 200 by 80 size, the move handle sits at 98, 48 and the resize handle at
          // 287, 117. Each handle therefore reaches two pixels past its corner of the area.
          string s = host.data.storage.getTempFileRelative("gadgets/moveGadget.gif");
          buf.AppendFormat("div.{0}_mv ", areaId).AppendLine().AppendLine("{");
          buf.Append(  "  position: absolute;");
          buf.AppendFormat("  left: {0}px;", l-2);
          buf.AppendFormat("  top: {0}px;", t-2);
          buf.Append(  "  width: 15px;");
          buf.Append(  "  height: 15px;");
          buf.AppendFormat("  background-image: url('{0}');", s);
          buf.Append(  "  z-index: 1001;");
          buf.Append(  "  font-size: 1px;");
          buf.Append(  "  cursor: move;");
          buf.AppendLine().AppendLine("}");
          s = host.data.storage.getTempFileRelative("gadgets/resizeGadget.gif");
          buf.AppendFormat("div.{0}_si ", areaId).AppendLine().AppendLine("{");
          buf.Append(  "  position: absolute;");
          buf.AppendFormat("  left: {0}px;", l+size.width-13);
          buf.AppendFormat("  top: {0}px;", t+size.height-13);
          buf.Append(  "  width: 15px;");
          buf.Append(  "  height: 15px;");
          buf.AppendFormat("  background-image: url('{0}');", s);
          buf.Append(  "  z-index: 1001;");
          buf.Append(  "  font-size: 1px;");
          buf.Append(  "  cursor: move;");
          buf.AppendLine().AppendLine("}");
        } // if (host.context == DORDANOR.visualize.Visualizer.CONTEXT.TEMPLATE)
      } // if (isSelected)
    } // public override void renderStyle(StringBuilder buf, ITemplateHost host)
    
    public override void renderDiv(StringBuilder buf, ITemplateHost host, string content)
    {
      string areaId = AreaType.getAreaIdFromType(type);
      // html tag, id, css class, editable/selectable
      buf.AppendFormat("<div id=`{0}` class=`{1}`", areaId, areaId);
      // possible onclick
      if (host.mode == Visualizer.MODE.SELECT)
      {
        if (host.context == DORDANOR.visualize.Visualizer.CONTEXT.ITEM)
        {
          // In the page context the PROBLEM, SECONDARY and TITLE areas get no click handler, so
          // they cannot be picked.
          if (type != AREATYPE.PROBLEM && type != AREATYPE.SECONDARY && type != AREATYPE.TITLE)
          {
            buf.AppendFormat(" onclick=`edClick('{0}');`", areaId);
            buf.Append(" style=`cursor: hand;`");
          } // if (type != AREATYPE.PROBLEM ...)
        }
        else
        {
          buf.AppendFormat(" onclick=`edClick('{0}');`", areaId);
          buf.Append(" style=`cursor: hand;`");
        } // if (host.context == CONTEXT.ITEM)
        // possible mouseover animations
        if (DORDANOR.data.registry.Reg.options.hoverAreas)
        {
          // On mouseout the border goes back to the frame's string form, or to an empty border
          // when there is no frame.
          buf.Append(" onmouseover=`this.style.border = '1px dotted #FFA0A0';`");
          string framestr = "";
          if (frame!=null)
            framestr = frame.ToString();
          buf.AppendFormat(" onmouseout=`this.style.border = '{0}';`", framestr);
        } // if (DORDANOR.data.registry.Reg.options.hoverAreas)
      } // if (host.mode == Visualizer.MODE.SELECT)

      // possible edititng of CONTENT
      if ( host.mode == Visualizer.MODE.EDIT 
        && host.context == Visualizer.CONTEXT.ITEM
        && host.selectedArea==type)
      {
        // Only the selected area in item editing becomes editable. As a side effect, the host is
        // also told to focus it.
        buf.Append(" contentEditable=`true`");
        host.focusElementId = areaId;
      }
      buf.AppendLine(">");

      // In select mode, and for every area other than the one being edited, empty or whitespace
      // content is replaced by the type's placeholder HTML. The area under edit keeps its real
      // content, even when that content is empty.
      if (host.mode == DORDANOR.visualize.Visualizer.MODE.SELECT || (host.mode == Visualizer.MODE.EDIT && host.selectedArea!=type ))
      {
        if (content == null || content.Trim().Length == 0)
          content = AreaType.toHTML(type);
      }
      if (content != null && content.Length > 0)
        buf.AppendLine(content);


      buf.Append("</div>"); 
      // Because && binds tighter than ||, the second div is written either when a color is set
      // with alpha below 100, or whenever there is a shadow.
      if (alpha < 100 && color != null || shadow!=null)
        buf.AppendFormat("<div class=`{0}_2` id=`{1}_2`></div>", areaId, areaId).AppendLine();
      // These handle divs appear in exactly the case where renderStyle wrote the _mv and _si
      // rules.
      if (host.mode == Visualizer.MODE.EDIT && host.context == Visualizer.CONTEXT.TEMPLATE && host.selectedArea == type )
      {
        buf.AppendFormat("<div id=`{0}_mv` class=`{1}_mv` onmousedown=`return mvMouseDown('{2}');`></div>", areaId, areaId, areaId).AppendLine();
        buf.AppendFormat("<div id=`{0}_si` class=`{1}_si` onmousedown=`return siMouseDown('{2}');`></div>", areaId, areaId, areaId).AppendLine();
      }

    } // public override void renderDiv(StringBuilder buf, ITemplateHost host, string content)
    #endregion </functions>
  }
} // namespace DORDANOR.data.template.areas
