// Stand-in for the Internet Explorer control's interop (mshtml): a node of the page's
// HtmlAgilityPack tree seen through the DOM interfaces, with its children, attributes and style.
// innerHTML and outerHTML are written as MSHTML writes them: tag names in upper case, attribute
// values quoted only where they hold more than letters, digits and "-_.:".
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace mshtml
{
    internal class HTMLNode : IHTMLElement, IHTMLElement2, IHTMLInputElement, IHTMLDOMNode
    {
        private readonly HtmlNode node;

        private HTMLNode(HtmlNode node)
        {
            this.node = node;
        }

        internal static HTMLNode wrap(HtmlNode node)
        {
            return node == null ? null : new HTMLNode(node);
        }

        public int nodeType
        {
            get
            {
                switch (node.NodeType)
                {
                    case HtmlNodeType.Element: return 1;
                    case HtmlNodeType.Text: return 3;
                    case HtmlNodeType.Comment: return 8;
                    default: return 9;
                }
            }
        }

        public string nodeName
        {
            get
            {
                switch (node.NodeType)
                {
                    case HtmlNodeType.Element: return node.Name.ToUpperInvariant();
                    case HtmlNodeType.Text: return "#text";
                    case HtmlNodeType.Comment: return "#comment";
                    default: return "#document";
                }
            }
        }

        public object nodeValue
        {
            get
            {
                switch (node.NodeType)
                {
                    case HtmlNodeType.Text: return HtmlEntity.DeEntitize(((HtmlTextNode)node).Text);
                    case HtmlNodeType.Comment: return ((HtmlCommentNode)node).Comment;
                    default: return null;
                }
            }
        }

        public object attributes => node.NodeType == HtmlNodeType.Element ? new HTMLAttributes(node) : null;
        public object childNodes => new HTMLChildren(node);
        public bool hasChildNodes() => node.HasChildNodes;

        public string id => node.Id;
        public IHTMLElement parentElement => node.ParentNode?.NodeType == HtmlNodeType.Element ? wrap(node.ParentNode) : null;
        public IHTMLStyle style => new HTMLStyle(node);

        public object getAttribute(string strAttributeName, int lFlags)
        {
            HtmlAttribute attr = node.Attributes[strAttributeName];
            return attr == null ? null : HtmlEntity.DeEntitize(attr.Value);
        }

        public void setAttribute(string strAttributeName, object AttributeValue, int lFlags)
        {
            node.SetAttributeValue(strAttributeName, WebUtility.HtmlEncode(Convert.ToString(AttributeValue)));
        }

        public string value
        {
            get { return (string)getAttribute("value", 0) ?? ""; }
            set { setAttribute("value", value, 0); }
        }

        /// <summary>Puts the caret at the end of this element.</summary>
        public void focus()
        {
            HTMLDocumentClass.focusOf(node.OwnerDocument).Value = node;
        }

        public string innerText
        {
            get { return textOf(node); }
            set
            {
                node.RemoveAllChildren();
                node.AppendChild(node.OwnerDocument.CreateTextNode(WebUtility.HtmlEncode(value)));
            }
        }

        public string innerHTML
        {
            get
            {
                StringBuilder buf = new StringBuilder();
                foreach (HtmlNode child in node.ChildNodes)
                    serialise(child, buf);
                return buf.ToString();
            }
            set { node.InnerHtml = value; }
        }

        public string outerHTML
        {
            get
            {
                StringBuilder buf = new StringBuilder();
                serialise(node, buf);
                return buf.ToString();
            }
        }

        private static void serialise(HtmlNode n, StringBuilder buf)
        {
            if (n.NodeType != HtmlNodeType.Element)
            {
                buf.Append(n.OuterHtml);
                return;
            }
            string name = n.Name.ToUpperInvariant();
            buf.Append('<').Append(name);
            foreach (HtmlAttribute attr in n.Attributes)
            {
                buf.Append(' ').Append(attr.Name).Append('=');
                if (Regex.IsMatch(attr.Value, @"^[\w\-.:]+$"))
                    buf.Append(attr.Value);
                else
                    buf.Append('"').Append(attr.Value.Replace("\"", "&quot;")).Append('"');
            }
            buf.Append('>');
            if (HtmlNode.IsEmptyElement(n.Name))
                return;
            foreach (HtmlNode child in n.ChildNodes)
                serialise(child, buf);
            buf.Append("</").Append(name).Append('>');
        }

        /// <summary>
        /// The text as shown: scripts, styles and the head left out, white space collapsed, a line
        /// break for br and around each block, a space after each table cell.
        /// </summary>
        internal static string textOf(HtmlNode n)
        {
            StringBuilder buf = new StringBuilder();
            appendText(n, buf);
            return Regex.Replace(buf.ToString(), @" *\n[ \n]*", "\n").Trim(' ', '\n').Replace("\n", "\r\n");
        }

        /// <summary>
        /// Only these tags start a new line in the text, so other block elements such as ul,
        /// blockquote or pre run on with their neighbours, and white space inside pre is collapsed
        /// too, unlike MSHTML's innerText, which breaks around every block and keeps the white
        /// space of pre.
        /// </summary>
        private static readonly string[] blocks = { "p", "div", "tr", "li", "table", "h1", "h2", "h3", "h4", "h5", "h6" };

        private static void appendText(HtmlNode n, StringBuilder buf)
        {
            if (n.NodeType == HtmlNodeType.Text)
            {
                buf.Append(Regex.Replace(HtmlEntity.DeEntitize(((HtmlTextNode)n).Text), @"[ \t\r\n]+", " "));
                return;
            }
            if (n.NodeType == HtmlNodeType.Comment || n.Name == "script" || n.Name == "style" || n.Name == "head")
                return;
            bool block = blocks.Contains(n.Name);
            if (block || n.Name == "br")
                buf.Append('\n');
            foreach (HtmlNode child in n.ChildNodes)
                appendText(child, buf);
            if (block)
                buf.Append('\n');
            else if (n.Name == "td" || n.Name == "th")
                buf.Append(' ');
        }
    }

    internal class HTMLChildren : IHTMLDOMChildrenCollection
    {
        private readonly HtmlNode node;

        internal HTMLChildren(HtmlNode node)
        {
            this.node = node;
        }

        public int length => node.ChildNodes.Count;
        public object item(int index) => HTMLNode.wrap(node.ChildNodes[index]);
    }

    /// <summary>The attributes that the page sets; all of them count as specified.</summary>
    internal class HTMLAttributes : IHTMLAttributeCollection
    {
        private readonly HtmlNode node;

        internal HTMLAttributes(HtmlNode node)
        {
            this.node = node;
        }

        public object item(ref object name)
        {
            HtmlAttribute attr = node.Attributes[(string)name];
            return attr == null ? null : new HTMLAttribute(attr);
        }

        public IEnumerator GetEnumerator()
        {
            // Only the attributes written in the page are listed, whereas MSHTML's collection in
            // older document modes also lists the element's unset attributes with specified false.
            return node.Attributes.Select(a => new HTMLAttribute(a)).ToList().GetEnumerator();
        }
    }

    internal class HTMLAttribute : IHTMLDOMAttribute
    {
        private readonly HtmlAttribute attr;

        internal HTMLAttribute(HtmlAttribute attr)
        {
            this.attr = attr;
        }

        public string nodeName => attr.Name;
        public object nodeValue => HtmlEntity.DeEntitize(attr.Value);
        public bool specified => true;
    }

    /// <summary>
    /// The style attribute's declarations, written back as MSHTML gives them: "name: value" pairs
    /// joined by "; ", without empty ones.
    /// </summary>
    internal class HTMLStyle : IHTMLStyle
    {
        private readonly HtmlNode node;

        internal HTMLStyle(HtmlNode node)
        {
            this.node = node;
        }

        public string cssText
        {
            get
            {
                return string.Join("; ", HtmlEntity.DeEntitize(node.GetAttributeValue("style", ""))
                    .Split(';').Select(d => d.Split(new[] { ':' }, 2)).Where(d => d.Length == 2)
                    .Select(d => d[0].Trim().ToLowerInvariant() + ": " + d[1].Trim()));
            }
            set { node.SetAttributeValue("style", WebUtility.HtmlEncode(value)); }
        }
    }
}
