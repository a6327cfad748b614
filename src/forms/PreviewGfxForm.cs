/*
 * Shows a stored media file in an embedded browser, with the form resized around it. The
 * constructor resolves the file's temp path, reads its size through ImageInfo, picks a video or
 * image tag, scales it to fit the primary screen, centers the form on the tag and keeps the
 * finished page in html. The browser first loads about:blank, and the DocumentCompleted handler
 * then swaps in html one time. Releasing any key closes the dialog with OK, and requests for new
 * windows are cancelled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.files;
using DORDANOR.visualize.helpers;
using DORDANOR.visualize.interfaces;

namespace DORDANOR.forms
{
    public partial class PreviewGfxForm : System.Windows.Forms.Form
    {
        private Storage storage;
        private string fileName;
        private string html;

        public PreviewGfxForm(Storage storage, string fileName)
        {
            InitializeComponent();
            this.storage = storage;
            // Names without one of the three known folder prefixes are taken to be under media/.
            if (!fileName.StartsWith("media/") && !fileName.StartsWith("fills/") && !fileName.StartsWith("images/"))
            {
                fileName = "media/" + fileName;
            }
            this.fileName = fileName;
            string path = storage.getTempFileAbsolute(fileName, true);

            ImageInfo info = new ImageInfo(path);
            // When the check fails, no page is built and html stays null.
            if (info.check())
            {
                ITag tag = null;
                StringBuilder buf = startHtml();
                if (Media.isVideoFile(fileName))
                {
                    tag = new TagFlash("preview", RESOLUTION.RES_720);
                }
                else if (Media.isImageFile(fileName))
                {
                    tag = new TagImg("preview", RESOLUTION.RES_720);
                }
                else
                {
                    // A file that is neither video nor image gets only the message text, and the
                    // form keeps its designer size because tag stays null.
                    buf.Append(Txt.get("component.error.no-preview"));
                }
                if (tag != null)
                {
                    tag.src = path;
                    tag.width = info.Width;
                    tag.height = info.Height;

                    //compact big images into screen
                    if ((tag.width + 20) > Screen.PrimaryScreen.Bounds.Width || (tag.height + 20) > Screen.PrimaryScreen.Bounds.Height)
                    {
                        double width_scale = Math.Ceiling((double)(tag.width + 20) / (double)Screen.PrimaryScreen.Bounds.Width);
                        double height_scale = Math.Ceiling((double)(tag.height + 40) / (double)Screen.PrimaryScreen.Bounds.Height);
                        int scale = (int)Math.Max(width_scale, height_scale);
                        tag.width /= scale;
                        tag.height /= scale;
                    }
                    buf.Append(tag.ToString());
                    // The new bounds keep the form's current center. The border and title-bar
                    // sizes are added so that the client area matches the tag exactly.
                    Rectangle rect = new Rectangle();
                    int midX = Left + Width / 2;
                    int extraWidth = Width - ClientSize.Width;
                    rect.Width = tag.width + extraWidth;
                    rect.X = midX - rect.Width / 2;
                    int midY = Top + Height / 2;
                    int extraHeight = Height - ClientSize.Height;
                    rect.Height = tag.height + extraHeight;
                    rect.Y = midY - rect.Height / 2;
                    Bounds = rect;
                }
                html = endHtml(buf);
            }
            webBrowser.Navigate("about:blank");
        }

        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Setting DocumentText fires DocumentCompleted again, so unsubscribing first keeps it
            // from reassigning in a loop.
            webBrowser.DocumentCompleted -= webBrowser_DocumentCompleted;
            webBrowser.DocumentText = html;
        }

        private void PreviewGfxForm_KeyUp(object sender, KeyEventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void webBrowser_NewWindow(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        private StringBuilder startHtml()
        {
            StringBuilder buf = new StringBuilder();
            // Attribute values are quoted with backticks, which endHtml turns into double quotes.
            buf.AppendLine("<html xmlns=`http://www.w3.org/1999/xhtml` xml:lang=`en`>");
            buf.AppendLine("<head>");
            buf.AppendLine("  <title>SyroTro</title>");
            buf.AppendLine("  <meta http-equiv=`Content-Type` content=`text/html; charset=utf-16`/>");
            // The base href lets relative sources resolve against the temp folder. Backslashes
            // become slashes, and a trailing slash is added so the folder is not read as a file
            // name.
            String path = storage.tempPath.Replace("\\", "/");
            if (!path.EndsWith("/")) path += "/";
            buf.AppendFormat("  <base href=`{0}`/>", path).AppendLine();
            buf.AppendLine("  <style type=`text/css`>");
            buf.AppendLine("  body");
            buf.AppendLine("  {");
            buf.AppendLine("    margin: 0px 0px 0px 0px;");
            buf.AppendLine("    padding: 0px 0px 0px 0px;");
            buf.AppendLine("  }");
            buf.AppendLine("  </style>");
            buf.Append("</head><body>");
            return buf;
        }

        private string endHtml(StringBuilder buf)
        {
            buf.Append("</body></html>");
            // Every backtick in the page is replaced, including any in the tag output or the
            // message text.
            return buf.ToString().Replace("`", "\"");
        }
    }
}
