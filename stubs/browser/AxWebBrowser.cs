// Stand-in for the Internet Explorer control (AxSHDocVw.AxWebBrowser over SHDocVw): a plain
// control that holds the page as an mshtml.HTMLDocumentClass and paints its text; a right-click goes
// to the page's UI handler. It renders no layout, images or styles and runs no scripts.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using mshtml;

namespace SHDocVw
{
    /// <summary>What the program asks of the browser: go to a page and give its document.</summary>
    public interface IWebBrowser2
    {
        void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
        object Document { get; }
    }
}

namespace AxSHDocVw
{
    public class AxWebBrowser : Control, ISupportInitialize, SHDocVw.IWebBrowser2
    {
        private HTMLDocumentClass document;

        public AxWebBrowser()
        {
            BackColor = Color.White;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>The control's saved state from the designer; the stand-in has none to apply.</summary>
        public AxHost.State OcxState { get; set; }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        /// <summary>Null until the first navigation, as in IE.</summary>
        public object Document => document;

        /// <summary>
        /// Loads a new document: about:blank, or a local file (a path or a file: address). Other
        /// addresses are not fetched and give an empty page. Flags, frame, post data and headers
        /// change nothing here.
        /// </summary>
        public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            Uri uri;
            string html = "";
            if (Uri.TryCreate(URL, UriKind.Absolute, out uri) && uri.IsFile)
                html = File.ReadAllText(uri.LocalPath);
            document = new HTMLDocumentClass();
            document.Changed += (sender, e) => Invalidate();
            document.load(html);
        }

        /// <summary>
        /// A right-click is handed to the document's UI handler at the pointer's screen position, as
        /// IE does in place of its own menu (CONTEXT_MENU_DEFAULT: there is no selection or control).
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right && document != null && document.uiHandler != null)
            {
                Point screen = PointToScreen(e.Location);
                MsHtmHstInterop.tagPOINT pt = new MsHtmHstInterop.tagPOINT() { x = screen.X, y = screen.Y };
                document.uiHandler.ShowContextMenu(0, ref pt, null, null);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (document != null)
                TextRenderer.DrawText(e.Graphics, HTMLNode.textOf(document.body), Font, ClientRectangle, ForeColor,
                    TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
        }
    }
}
