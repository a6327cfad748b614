/*
 * Replaces the current selection of a visualizer's HTML document with a component and opens the
 * component's form, passing it the selected content as markup text. For a text selection,
 * insertComponent writes the range into a scratch MSHTML document, which parseNode walks
 * recursively. Along the way, appendNode and formatStyles emit lowercase XHTML-style tags. For a
 * control selection, each element is serialized in turn. In both cases an element whose id matches
 * a registered component is written as that component's ToString text. The selection is then
 * deleted, a button carrying the component's elementId is inserted, and the form is shown while
 * rendering is suspended.
 */
using mshtml;
using System;
using System.Text;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.forms.components.interfaces;
using DORDANOR.visualize.interfaces;
using System.Xml;

namespace DORDANOR.visualize.components.framework
{
    public static partial class ComponentFactoryGeneric
    {
        /// <summary>
        /// Static and shared by every caller; reset sets only this counter back to zero.
        /// </summary>
        public static int componentId = 0;
        public static Random random = new Random();

        public static void reset()
        {
            ComponentFactoryGeneric.componentId = 0;
        }

        public static void insertComponent<TC, TF>(AnyComponent comp, Visualizer vis, bool autoAccept)
            where TC : AnyComponent
            where TF : IComponentForm<TC>, new()
        {
            ((IVisualizerXml)vis).retriveComponents();
            vis.usedComponents.Add(comp);
            string txt = null;
            StringBuilder buf = new StringBuilder();
            // Only text and control selections are read; any other selection type leaves txt null.
            switch (vis.doc.selection.type.ToLower())
            {
                case "text":
                    // The range's HTML is written into a fresh document so it can be walked as a
                    // DOM tree from its first child.
                    IHTMLTxtRange textRange = (IHTMLTxtRange)vis.doc.selection.createRange();
                    if (textRange.htmlText != null)
                        txt = textRange.htmlText;
                    object[] args = new object[1];
                    args[0] = txt;
                    HTMLDocument doc = new HTMLDocumentClass();
                    IHTMLDocument2 doc2 = (IHTMLDocument2)doc;
                    doc2.write(args);
                    parseNode(vis, ((DispHTMLDocument)doc).firstChild, buf);
                    txt = buf.ToString();
                    break;
                case "control":
                    IHTMLControlRange ctrlRange = (IHTMLControlRange)vis.doc.selection.createRange();
                    for (int i = 0; i < ctrlRange.length; i++)
                    {
                        IHTMLElement elem = ctrlRange.item(i);
                        string id = (string)elem.getAttribute("id", 0);
                        // Elements without an id, or whose id no component claims, are copied as
                        // their outer HTML.
                        if (id != null)
                        {
                            AnyComponent sawComp = vis.usedComponents.find(id);
                            if (sawComp != null)
                                buf.Append(sawComp.ToString());
                            else buf.Append(elem.outerHTML);
                        }
                        else
                            buf.Append(elem.outerHTML);
                    }
                    txt = buf.ToString();
                    break;
            }
            if (txt != null)
                txt = txt.Replace("<BR>", Environment.NewLine).Replace("<br/>", Environment.NewLine);
            // The selection is deleted first, and elementId is the command value for the new
            // button; if the insert fails, no form is shown.
            vis.doc.execCommand("Delete", false, null);
            bool success = vis.doc.execCommand("InsertButton", false, comp.elementId);
            if (!success) return;
            vis.suspendRender();
            showComponentForm<TC, TF>(comp.elementId, vis, txt, autoAccept);
            vis.resumeRender(false);
            vis.rerender();
        }

        /// <summary>
        /// hasChilds is true when no closing tag should follow. That is the case for text, a
        /// replaced component, a self-closed element, and the skipped html, head, title and body
        /// wrappers, whose children are still walked. "&lt;p&gt;a&lt;br&gt;&lt;/p&gt;" yields
        /// "&lt;p&gt;a&lt;br/&gt;&lt;/p&gt;".
        /// </summary>
        private static void parseNode(Visualizer vis, IHTMLDOMNode node, StringBuilder buf)
        {
            bool hasChilds = false;
            if (node.nodeType == 1)
            {
                // Elements whose name is empty or starts with "/" are dropped with their children.
                if (node.nodeName.StartsWith("/") || node.nodeName == "") return;
                object key = "id";
                IHTMLAttributeCollection attrib = (IHTMLAttributeCollection)node.attributes;
                IHTMLDOMAttribute attribNode = (IHTMLDOMAttribute)attrib.item(ref key);
                if (attribNode != null && attribNode.nodeValue != null)
                {
                    AnyComponent sawComp = vis.usedComponents.find((string)attribNode.nodeValue);
                    if (sawComp != null)
                    {
                        // Returning here skips the children, so the component's text stands for
                        // the whole element.
                        buf.Append(sawComp.ToString());
                        hasChilds = true;
                        return;
                    }
                    else
                    {
                        hasChilds = !appendNode(node, buf);
                    }
                }
                else
                {
                    hasChilds = !appendNode(node, buf);
                }
            }else if (node.nodeType == 3)
            {
                String txt = node.nodeValue.ToString();
                txt = txt.Replace('\u00A0', ' ');
                buf.Append(txt);
                hasChilds = true;
            }
            IHTMLDOMChildrenCollection col = (IHTMLDOMChildrenCollection)node.childNodes;
            for (int i = 0; i < col.length; i++)
            {
                parseNode(vis, (IHTMLDOMNode)col.item(i), buf);
            }
            if (!hasChilds)
                buf.Append("</").Append(node.nodeName.ToLower()).Append(">");
        }

        /// <summary>
        /// Writes an opening tag with its explicitly specified attributes, self-closed when
        /// childless, and returns whether there are children; the wrapper elements return false
        /// without a tag.
        /// </summary>
        private static bool appendNode(IHTMLDOMNode node, StringBuilder buf)
        {
            string nodeName = node.nodeName.ToLower();
            switch (nodeName) {
                case "html":
                case "head":
                case "title":
                case "body": return false;
            }
            buf.Append("<");
            buf.Append(nodeName);

            foreach (IHTMLDOMAttribute attr in (IHTMLAttributeCollection)node.attributes)
            {
                try
                {
                    if (!attr.specified) continue;
                    buf.AppendFormat(" {0}=\"", attr.nodeName.ToLower());
                    // The style attribute is rebuilt from the element's parsed style rather than
                    // copied.
                    if (attr.nodeName == "style")
                    {
                        formatStyles(((IHTMLElement)node).style, buf);
                    }else
                        buf.Append(attr.nodeValue.ToString());
                    buf.Append("\"");
                }
                catch (XmlException)
                {
                }
            }
            if (!node.hasChildNodes())
                buf.Append("/");
            buf.Append(">");
            return node.hasChildNodes();
        }

        /// <summary>
        /// Each declaration is split at its first colon only, so values containing colons stay
        /// whole; "COLOR: red;FONT-SIZE:10pt" becomes "color: red; font-size: 10pt".
        /// </summary>
        private static void formatStyles(IHTMLStyle style, StringBuilder buf) {
            bool first = true;
            foreach (string tmpStyle in style.cssText.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!first) buf.Append("; ");
                string[] tmp = tmpStyle.Trim().Split(new string[] { ":" }, 2, StringSplitOptions.None);
                buf.Append(tmp[0].Trim().ToLower());
                buf.Append(": ");
                buf.Append(tmp[1].Trim());
                first = false;
            }
        }

        /// <summary>
        /// Opens the form with no selected text and without auto-accept.
        /// </summary>
        public static void showComponentForm<TC, TF>(string elemId, Visualizer vis)
            where TC : AnyComponent
            where TF : IComponentForm<TC>, new()
        {
            ComponentFactoryGeneric.showComponentForm<TC, TF>(elemId, vis, null, false);
        }
    }
}
