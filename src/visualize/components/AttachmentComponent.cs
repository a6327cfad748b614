/*
 * Represents a file attachment in a page's content. It is read from an "attachment" XML element
 * and written back to that markup by ToString. For the question, answer and edit views it appends
 * HTML to the inherited res buffer. Outside SELECT mode, clicking the name or the icon calls the
 * browser host's OpenSaveFile with the file name, its id and two flags. It takes no answer and
 * always scores 100. Validation checks only that the stored attachment file exists.
 */
using System;
using System.Net;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using mshtml;

using DORDANOR.visualize.components.framework;
using DORDANOR.forms.components.attachments;
using DORDANOR.data;
using DORDANOR.data.course.items;

namespace DORDANOR.visualize.components
{
  /// <summary>
  /// A file attached to the page: its name opens it with the program the system has for it, its
  /// icon saves it elsewhere (BrowserBridge.OpenSaveFile). "file" is the original file name,
  /// "fileid" the letter the page's attachment is stored under.
  /// </summary>
  public class AttachmentComponent : AnyComponent
  {
    public const string TAG = "attachment";

    public string file;
    public string fileId;

    public AttachmentComponent()
    {
      // The element id is built from compId; for example, compId 7 gives "attachment7".
      elementId = string.Format("attachment{0}", compId);
      tag = TAG;
      file = null;
      fileId = null;
    }

    public AttachmentComponent(XmlNode node)
      : this()
    {
      // A missing attribute leaves its field null, and ToString then leaves that attribute out of
      // the markup.
      if (node.Attributes != null)
      {
        XmlAttribute attr = node.Attributes["file"];
        if (attr != null)
          file = attr.Value;
        attr = node.Attributes["fileid"];
        if (attr != null)
          fileId = attr.Value;
      }
    }

    public override string ToString()
    {
      StringBuilder res = new StringBuilder();
      res.AppendFormat("<{0}", tag);
      if (file != null)
        res.AppendFormat(" file=`{0}`", escapeString(file));
      if (fileId != null)
        res.AppendFormat(" fileid=`{0}`", escapeString(fileId));
      res.Append("/>");
      // Attribute values are quoted with backticks while the string is built, and all of them
      // become double quotes in one pass here.
      res.Replace("`", "\"");
      return res.ToString();
    }

    protected override void renderQuestion()
    {
      string name = htmlEncode(file ?? string.Empty);
      // The doubled braces survive this Format as {0} and {1}, so call becomes a second template
      // whose two flags each link fills in. For example, file "a.pdf" and id "b" give
      // "window.external.OpenSaveFile('a.pdf', 'b', {0}, {1});".
      string call = string.Format("window.external.OpenSaveFile('{0}', '{1}', {{0}}, {{1}});",
        escapeTooltipText(file ?? string.Empty), escapeTooltipText(fileId ?? string.Empty));
      // In SELECT mode neither element calls OpenSaveFile, though the link's onclick still returns
      // false so its "#" href is not followed.
      bool active = host.mode != Visualizer.MODE.SELECT;
      res.Append("<span class=`attachment`>");
      res.AppendFormat("<img src=`{0}` alt=`{1}` style=`cursor: hand;`", host.data.storage.getTempFileRelative("gadgets/attachment16.png"), name);
      // The icon passes (false, true) and the name passes (true, false), matching the summary's
      // split between saving and opening.
      if (active)
        res.AppendFormat(" onclick=`{0} return false;`", string.Format(call, "false", "true"));
      res.Append("/>&#160;<a href=`#`");
      res.AppendFormat(" onclick=`{0}return false;`", active ? string.Format(call, "true", "false") + " " : string.Empty);
      res.AppendFormat(">{0}</a></span>", name);
    }

    protected override void renderAnswer()
    {
      renderQuestion();
    }

    protected override void renderEdit()
    {
      res.AppendFormat("<span class=`attachment` id=`{0}` contentEditable=`false`>", elementId);
      res.AppendFormat("<img src=`{0}`/>&#160;{1}</span>", host.data.storage.getTempFileRelative("gadgets/attachment16.png"), htmlEncode(file ?? string.Empty));
    }

    private static string htmlEncode(string text)
    {
      // On top of the HTML encoding, backticks become &#96;, so the encoded text never holds a
      // backtick.
      return WebUtility.HtmlEncode(text).Replace("`", "&#96;");
    }

    public override bool isInteractive
    {
      get { return false; }
    }

    public override ComponentAnswer retrieveAnswer(IHTMLDocument3 doc)
    {
      return null;
    }

    public override void setAnswerFirstCorrect()
    {
    }

    public override byte checkAnswer()
    {
      // With nothing to answer, the component always counts as fully correct.
      return 100;
    }

    public override bool FindText(string pattern, RegexOptions opts)
    {
      // A null file name never matches.
      return file != null && Regex.IsMatch(file, pattern, opts);
    }

    public override string[] checkDefinition(ItemBody item, List<string> usedMediaFiles)
    {
      List<string> err = new List<string>();
      // The stored name is derived from the page number, the file id and the original name. A
      // missing file gives one "nomedia" error naming the page and the original file, and
      // usedMediaFiles is left untouched.
      string name = Attachment.GetAttachmentFileName(item.pageNum, fileId, file);
      if (!Attachment.FileExists(host.data.storage, name))
        err.Add(string.Format(Txt.get("validator.error.nomedia"), item.pageNum, file));
      return err.ToArray();
    }
  }
}
