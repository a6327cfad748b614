// Stand-in for the Internet Explorer control's interop (mshtml): the DOM interfaces that the
// program uses, with just the members it calls. HTMLDocumentClass and HTMLNode implement them.
using System.Collections;

namespace mshtml
{
    public interface IHTMLDocument2
    {
        IHTMLSelectionObject selection { get; }
        void write(params object[] psarray);
        void close();
        object open(string url, object name, object features, object replace);
        bool execCommand(string cmdID, bool showUI, object value);
        IHTMLElement elementFromPoint(int x, int y);
    }

    public interface IHTMLDocument3
    {
        IHTMLElement getElementById(string v);
    }

    public interface IHTMLDocument5
    {
        string compatMode { get; }
    }

    public interface DispHTMLDocument
    {
        IHTMLDOMNode firstChild { get; }
    }

    public interface HTMLDocument : DispHTMLDocument
    {
    }

    public interface IHTMLSelectionObject
    {
        object createRange();
        string type { get; }
    }

    public interface IHTMLTxtRange
    {
        string htmlText { get; }
        string text { get; }
        int move(string Unit, int Count);
        void select();
    }

    /// <summary>
    /// No class here implements this: createRange always returns a text range, whereas in MSHTML a
    /// selection of type Control gives an IHTMLControlRange.
    /// </summary>
    public interface IHTMLControlRange
    {
        int length { get; }
        IHTMLElement item(int index);
    }

    public interface IHTMLElement
    {
        string id { get; }
        IHTMLElement parentElement { get; }
        string innerText { get; set; }
        string innerHTML { get; set; }
        string outerHTML { get; }
        object getAttribute(string strAttributeName, int lFlags);
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags);
        IHTMLStyle style { get; }
    }

    public interface IHTMLElement2
    {
        void focus();
    }

    public interface IHTMLInputElement
    {
        string value { get; set; }
    }

    public interface IHTMLStyle
    {
        string cssText { get; set; }
    }

    public interface IHTMLDOMNode
    {
        int nodeType { get; }
        string nodeName { get; }
        object nodeValue { get; }
        object attributes { get; }
        object childNodes { get; }
        bool hasChildNodes();
    }

    public interface IHTMLDOMChildrenCollection
    {
        int length { get; }
        object item(int index);
    }

    public interface IHTMLAttributeCollection : IEnumerable
    {
        object item(ref object name);
    }

    public interface IHTMLDOMAttribute
    {
        string nodeName { get; }
        object nodeValue { get; }
        bool specified { get; }
    }
}
