/*
 * Wraps a block of nested course content, read from a "preview" XML element, in a link that asks
 * the hosting page or application to show the page given by the ref attribute. The content node is
 * kept as a copy and rendered through host.renderComponents. In edit mode it is shown in a
 * bordered table cell with id "content", the marker that ComplexComponent.reverseEngineerContent
 * looks for when it turns edited HTML back into XML.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using mshtml;
using System.Xml;

using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.visualize;
using DORDANOR.visualize.components.framework;
using DORDANOR.visualize.helpers;

namespace DORDANOR.visualize.components
{
    public class PreviewComponent : ComplexComponent
    {
        public  const string TAG = "preview";
        public int    id;

        public PreviewComponent()
            : base()
        {
            elementId = String.Format("preview{0}", compId);
            tag       = TAG;
            // -1 means no ref was given, which checkDefinition reports.
            id   = -1;
        }

        public PreviewComponent(XmlNode node)
            : this()
        {
            if (node.Attributes != null)
            {
                XmlAttribute attr = node.Attributes["ref"];

                if (attr != null)
                    id = XmlConvert.ToInt32(attr.Value);
            }

            // Clone copies the node together with its children, so later changes to the source
            // document do not reach content.
            content = node.Clone();
        }

        public override String ToString(bool appendContent)
        {                      
            StringBuilder result = new StringBuilder();

            // ref is written even while it is still -1. With appendContent false the element is
            // self-closing, which is the form reverseEngineerTag starts from.
            result.AppendFormat("<{0} ref=`{1}`", tag, id);

            if (content != null && appendContent != false)
            {
                result.AppendFormat(">{0}</{1}>", content.InnerXml, tag);
            }
            else
                result.Append("/>");

            result.Replace("`", "\""); 
            
            return result.ToString(); 
        }

        public override String GetLectorText()
        {
             return content.InnerText;
        }

        protected override void renderQuestion()
        {
            res.AppendFormat("<a href=`#` onclick=`");

            // In select mode the link gets no navigation call, only the return false that stops
            // the # href from being followed.
            if (host.mode != Visualizer.MODE.SELECT)
            {
                // SCORM output calls the parent window, while other output calls the hosting
                // application through window.external.
                if (host.type == Visualizer.TYPE.SCORM)
                    res.AppendFormat("window.parent.previewPage('{0}');", id);
                else
                    res.AppendFormat("window.external.PreviewPage('{0}');", id);
            }

            res.AppendFormat(" return false;`>");

            host.renderComponents(content, res);

            res.Append("</a>");
        }

        protected override void renderAnswer()
        {            
            renderQuestion();
        }

        protected override void renderEdit()
        {
            res.AppendFormat("<table cellpadding=`2` cellspacing=`2` id=`{0}` contentEditable=`false`", this.elementId);
            res.AppendFormat(" ondblclick=`edDblClick('{0}');`", this.elementId);
            res.Append(" style=`display: inline; vertical-align: middle;`>");
            res.Append("<tr>");

            res.AppendFormat("<td id=`content` style=`");
            res.AppendFormat(" border: 1px solid {0};`>", "#0000FF");

            host.renderComponents(content, res);

            res.Append("</td>");

            res.Append("</tr></table>");
        }

        public override bool isInteractive
        {
            get { return false; }
        }

        public override String[] checkDefinition(ItemBody item, List<String> usedMediaFiles)
        {
            List<String> errorList = new List<String>();

            if (this.id < 0)
                errorList.Add(String.Format(Txt.get("validator.error.noid"), item.pageNum, this.elementId));

            if (host.data.course.items.FindNode(this.id) == null)
                errorList.Add(String.Format(Txt.get("validator.error.incorrect-page-id"), item.pageNum, this.id, this.elementId));

            // Content counts as empty when it has no markup, or when it has no visible text and no
            // gfx element. For example, a lone `<gfx file="a.png"/>` passes, while an empty
            // formatting tag fails.
            if (content.InnerXml.Trim().Length == 0 || (content.InnerText.Trim().Length == 0 && content.InnerXml.Contains("<gfx ") == false))
                errorList.Add(String.Format(Txt.get("validator.error.no-content"), item.pageNum, this.elementId));
 
            return errorList.ToArray();
        }
    }
}
