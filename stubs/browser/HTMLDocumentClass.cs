// Stand-in for the Internet Explorer control's interop (mshtml): the document. write() parses the
// page with HtmlAgilityPack into the tree that the DOM interfaces read and change. There is no
// layout and no script engine: page scripts don't run and no point has an element under it. The
// selection is an empty caret at the end of the focused element; of the editor's commands only
// Delete (of that empty selection) and InsertButton are carried out.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using HtmlAgilityPack;
using MsHtmHstInterop;

namespace mshtml
{
    public class HTMLDocumentClass : HTMLDocument, IHTMLDocument2, IHTMLDocument3, IHTMLDocument5, ICustomDoc
    {
        private HtmlDocument page;
        private readonly StringBuilder source = new StringBuilder();
        private bool closed = true;

        /// <summary>Raised when the page changes, so that the control showing it repaints.</summary>
        internal event EventHandler Changed;

        public HTMLDocumentClass()
        {
            parse("");
        }

        internal HtmlNode body => page.DocumentNode.Descendants("body").FirstOrDefault() ?? page.DocumentNode;

        /// <summary>Starts a new, empty page; the arguments (type, history) change nothing here.</summary>
        public object open(string url, object name, object features, object replace)
        {
            source.Clear();
            closed = false;
            parse("");
            return this;
        }

        /// <summary>Adds to the page being written; a write after close() starts a new page, as in IE.</summary>
        public void write(params object[] psarray)
        {
            if (closed)
                open(null, null, null, null);
            foreach (object part in psarray)
                source.Append(part);
            parse(source.ToString());
        }

        public void close()
        {
            closed = true;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Loads a whole page at once, as a navigation does.</summary>
        internal void load(string html)
        {
            write(html);
            close();
        }

        private void parse(string html)
        {
            page = new HtmlDocument();
            page.LoadHtml(html);
            HtmlNode root = page.DocumentNode;
            if (root.Element("html") == null)
            {
                // IE always builds html, head and body; the written content goes into body.
                HtmlNode htmlNode = page.CreateElement("html"), bodyNode = page.CreateElement("body");
                foreach (HtmlNode node in root.ChildNodes.Where(n => !isDoctype(n)).ToList())
                {
                    node.Remove();
                    bodyNode.AppendChild(node);
                }
                htmlNode.AppendChild(page.CreateElement("head"));
                htmlNode.AppendChild(bodyNode);
                root.AppendChild(htmlNode);
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        private static bool isDoctype(HtmlNode node)
        {
            return node.NodeType == HtmlNodeType.Comment && node.OuterHtml.StartsWith("<!DOCTYPE", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Standards mode when the page declares a doctype, else quirks mode.</summary>
        public string compatMode => page.DocumentNode.ChildNodes.Any(isDoctype) ? "CSS1Compat" : "BackCompat";

        public IHTMLDOMNode firstChild => HTMLNode.wrap(page.DocumentNode.FirstChild);

        public IHTMLElement getElementById(string v)
        {
            return HTMLNode.wrap(page.DocumentNode.Descendants().FirstOrDefault(n => n.NodeType == HtmlNodeType.Element && n.Id == v));
        }

        public IHTMLSelectionObject selection => new HTMLSelection(this);

        /// <summary>The element that focus() was last called on, per parsed page.</summary>
        private static readonly ConditionalWeakTable<HtmlDocument, StrongBox<HtmlNode>> focused = new ConditionalWeakTable<HtmlDocument, StrongBox<HtmlNode>>();

        internal static StrongBox<HtmlNode> focusOf(HtmlDocument page)
        {
            return focused.GetOrCreateValue(page);
        }

        /// <summary>
        /// Delete removes the (always empty) selection; InsertButton puts a button with the given id
        /// at the caret when the focused element is editable. Other commands are not carried out.
        /// </summary>
        public bool execCommand(string cmdID, bool showUI, object value)
        {
            HtmlNode caret = focusOf(page).Value;
            bool editable = caret != null && caret.AncestorsAndSelf().Any(n => n.GetAttributeValue("contenteditable", "") == "true");
            switch (cmdID)
            {
                case "Delete":
                    return editable;
                case "InsertButton":
                    if (!editable) return false;
                    HtmlNode button = page.CreateElement("button");
                    if (value != null) button.Id = Convert.ToString(value);
                    caret.AppendChild(button);
                    Changed?.Invoke(this, EventArgs.Empty);
                    return true;
            }
            return false;
        }

        public IHTMLElement elementFromPoint(int x, int y)
        {
            return null;
        }

        /// <summary>The host's handler, to which the control hands a right-click (ShowContextMenu).</summary>
        internal IDocHostUIHandler uiHandler;

        /// <summary>The stand-in has no keys or drops that it would hand to the handler.</summary>
        public void SetUIHandler(IDocHostUIHandler pUIHandler)
        {
            uiHandler = pUIHandler;
        }
    }

    /// <summary>The selection: nothing is ever selected, so it is of type "None".</summary>
    internal class HTMLSelection : IHTMLSelectionObject
    {
        private readonly HTMLDocumentClass doc;

        internal HTMLSelection(HTMLDocumentClass doc)
        {
            this.doc = doc;
        }

        public string type => "None";

        public object createRange()
        {
            return new HTMLTxtRange(HTMLNode.textOf(doc.body).Length);
        }
    }

    /// <summary>A caret in the body's text: an empty range that moves within that text.</summary>
    internal class HTMLTxtRange : IHTMLTxtRange
    {
        private readonly int length;
        private int caret;

        internal HTMLTxtRange(int length)
        {
            this.length = length;
        }

        public string htmlText => "";
        public string text => "";

        /// <summary>Moves by characters, the one unit the program uses; returns how far it moved.</summary>
        public int move(string Unit, int Count)
        {
            int to = Math.Max(0, Math.Min(length, caret + Count));
            int moved = to - caret;
            caret = to;
            return moved;
        }

        /// <summary>An empty range leaves the selection as it is.</summary>
        public void select()
        {
        }
    }
}
