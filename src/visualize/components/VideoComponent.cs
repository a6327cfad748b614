/*
 * Embeds a video in item HTML, either a media file or a YouTube clip described by a youtube child
 * element. The XML constructor reads attributes into public fields, and ToString writes back only
 * the values that differ from their defaults. When rendering, the file is resolved through the
 * item body and storage and then dispatched on its extension to the .swf or .flv renderer; with no
 * file set, the YouTube renderer is used. Each renderer fills a tag helper and hands it to
 * appendObject. Edit mode draws a sized placeholder table instead of a player, and the
 * non-interactive answer always scores 100.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.template.areas;
using DORDANOR.visualize.helpers;

namespace DORDANOR.visualize.components {
  public class VideoComponent : DORDANOR.visualize.components.framework.AnyComponent {
    public const string TAG = "video";
    /// <summary>
    /// Float styles put a 20px gap on the side facing the surrounding text.
    /// </summary>
    private const string TO_RIGHT = "float: right; margin-left: 20px;";
    private const string TO_LEFT = "float: left; margin-right: 20px;";

    public string file;
    /// <summary>
    /// Name-value pairs from the URL-escaped args attribute, forwarded to the Flash tags.
    /// </summary>
    public Dictionary<string, string> args;

    public int space;
    public bool border;
    /// <summary>
    /// Defaults to true, so ToString writes auto-play only when it is false.
    /// </summary>
    public bool autoplay;
    public bool loop;
    public int width;
    public int height;
    /// <summary>
    /// When positive, edit mode scales the size by the ratio of the host resolution width to this
    /// value.
    /// </summary>
    public int scaleBase;
    public int itemId;
    public ALIGN align;
    public bool allowFullScreen;
    /// <summary>
    /// Play range given to the FLV player; both bounds are serialized only when they differ.
    /// </summary>
    public double playStart;
    public double playEnd;
    public string yt_linkId;
    public string yt_lang;
    public bool yt_related;
    public bool yt_hd;
    public string yt_color;

    public VideoComponent() {
      this.elementId = string.Format("video{0}", compId);
      this.tag = TAG;
      this.file = null;
      this.args = new Dictionary<string, string>();
      this.space = 0;
      this.border = false;
      this.autoplay = true;
      this.allowFullScreen = false;
      this.loop = false;
      this.width = 0;
      this.height = 0;
      this.scaleBase = 0;
      this.itemId = 0;
      this.align = ALIGN.DEFAULT;
      this.playStart = 0;
      this.playEnd = 0;
      this.yt_linkId = string.Empty;
      this.yt_lang = string.Empty;
      this.yt_related = false;
      this.yt_hd = false;
      this.yt_color = string.Empty;
    }

    public VideoComponent(XmlNode node)
      : this() {
      if (node.Attributes != null) {
        XmlAttribute a = node.Attributes["item-id"];
        if (a != null) {
          // XmlConvert throws FormatException on values it cannot parse.
          itemId = XmlConvert.ToInt32(a.Value);
        }
        a = node.Attributes["file"];
        if (a != null) {
          file = a.Value;
        }
        a = node.Attributes["args"];
        if (a != null) {
          this.setArguments(a.Value);
        }
        a = node.Attributes["space"];
        if (a != null) {
          // Parsed with ToInt16, so values outside the Int16 range throw even though the field is
          // an int.
          space = XmlConvert.ToInt16(a.Value);
        }
        a = node.Attributes["border"];
        if (a != null) {
          border = XmlConvert.ToBoolean(a.Value);
        }
        a = node.Attributes["width"];
        if (a != null) {
          width = XmlConvert.ToInt32(a.Value);
        }
        a = node.Attributes["height"];
        if (a != null) {
          height = XmlConvert.ToInt32(a.Value);
        }
        a = node.Attributes["scale-base"];
        if (a != null) {
          scaleBase = XmlConvert.ToInt32(a.Value);
        }
        a = node.Attributes["auto-play"];
        if (a != null) {
          autoplay = XmlConvert.ToBoolean(a.Value);
        }
        a = node.Attributes["loop"];
        if (a != null) {
          loop = XmlConvert.ToBoolean(a.Value);
        }
        a = node.Attributes["play-start"];
        if (a != null) {
          // A value with a comma is parsed with pl-PL, otherwise with en-US, so "1,5" and "1.5"
          // both give 1.5.
          playStart = Convert.ToDouble(a.Value, (a.Value.Contains(",")) ? CultureInfo.GetCultureInfo("pl-PL") : CultureInfo.GetCultureInfo("en-US"));
        }
        a = node.Attributes["play-end"];
        if (a != null) {
          playEnd = Convert.ToDouble(a.Value, (a.Value.Contains(",")) ? CultureInfo.GetCultureInfo("pl-PL") : CultureInfo.GetCultureInfo("en-US"));
        }
        a = node.Attributes["allow-full-screen"];
        if (a != null) {
          allowFullScreen = XmlConvert.ToBoolean(a.Value);
        }
        a = node.Attributes["float"];
        if (a != null) {
          align = Align.FromString(a.Value);
        }
      }
      // Only youtube children are read; a later one overwrites the fields set by an earlier one.
      foreach (XmlNode n in node.ChildNodes) {
        switch (n.Name) {
          case "youtube":
            var a = n.Attributes["link-id"];
            if (a != null) {
              yt_linkId = a.Value;
            }
            a = n.Attributes["lang"];
            if (a != null) {
              yt_lang = a.Value;
            }
            a = n.Attributes["related-videos"];
            if (a != null) {
              yt_related = XmlConvert.ToBoolean(a.Value);
            }
            a = n.Attributes["hd"];
            if (a != null) {
              yt_hd = XmlConvert.ToBoolean(a.Value);
            }
            a = n.Attributes["color"];
            if (a != null) {
              yt_color = a.Value.Trim();
            }
            break;
        }
      }
    }

    /// <summary>
    /// Unescapes the whole string first, then splits on &amp; and at the first =. For example
    /// "a=1&amp;b=x=y" gives a→1 and b→x=y, and entries without = are dropped. An escaped &amp; or
    /// = inside a value therefore also acts as a separator, and a repeated key makes Add throw.
    /// </summary>
    public void setArguments(string value) {
      value = Uri.UnescapeDataString(value);
      args.Clear();
      foreach (string s in value.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
        string[] pair = s.Split(new char[] { '=' }, 2);
        if (pair.Length >= 2) {
          args.Add(pair[0], pair[1]);
        }
      }
    }

    /// <summary>
    /// Serializes back to the tag form. Backticks stand in for quotes while building and are
    /// swapped for double quotes at the end, so a value holding a backtick is turned into a quote
    /// too; the file name is escaped, its backticks included.
    /// </summary>
    public override string ToString() {
      var res = new StringBuilder();
      res.AppendFormat("<{0}", tag);
      if (itemId > 0) {
        res.AppendFormat(" item-id=`{0}`", itemId);
      }
      if (file != null) {
        res.AppendFormat(" file=`{0}`", System.Security.SecurityElement.Escape(file).Replace("`", "&#96;"));
      }
      if (args.Count > 0) {
        res.AppendFormat(" args=`{0}`", this.getArguments());
      }
      if (space > 0) {
        res.AppendFormat(" space=`{0}`", space);
      }
      if (border == true) {
        res.Append(" border=`true`");
      }
      if (width > 0) {
        res.AppendFormat(" width=`{0}`", width);
      }
      if (height > 0) {
        res.AppendFormat(" height=`{0}`", height);
      }
      if (scaleBase > 0) {
        res.AppendFormat(" scale-base=`{0}`", scaleBase);
      }
      if (autoplay == false) {
        res.Append(" auto-play=`false`");
      }
      if (loop == true) {
        res.Append(" loop=`true`");
      }
      if (allowFullScreen == true) {
        res.Append(" allow-full-screen=`true`");
      }
      // Values are formatted with the current culture, so 1.5 may be written as "1,5", which the
      // constructor's comma check reads back. Equal bounds, including the default 0 and 0, are
      // omitted.
      if (playStart != playEnd) {
        res.AppendFormat(" play-start=`{0}` play-end=`{1}`", playStart, playEnd);
      }
      if (align != ALIGN.DEFAULT) {
        res.AppendFormat(" float=`{0}`", Align.ToString(align));
      }
      res.Append(">");
      // The youtube child is written only when a link id is set; empty lang and color are left
      // out.
      if (yt_linkId != string.Empty) {
        res.AppendFormat("<{0} link-id=`{1}`", "youtube", yt_linkId);
        if (yt_lang.Trim() != string.Empty) {
          res.AppendFormat(" lang=`{0}`", yt_lang);
        }
        if (yt_related == true) {
          res.Append(" related-videos=`true`");
        }
        if (yt_hd == true) {
          res.Append(" hd=`true`");
        }
        if (yt_color != string.Empty) {
          res.AppendFormat(" color=`{0}`", yt_color);
        }
        res.Append("/>");
      }
      res.AppendFormat("</{0}>", tag);
      res.Replace("`", "\"");
      return res.ToString();
    }

    /// <summary>
    /// Joins the pairs as key=value with &amp; and escapes the result, the inverse of setArguments.
    /// Returns null for an empty map, but ToString calls it only when args has entries.
    /// </summary>
    private string getArguments() {
      var res = new StringBuilder();
      if (args.Count <= 0) {
        return null;
      }
      foreach (var pair in args) {
        if (res.Length > 0) {
          res.Append("&");
        }
        res.AppendFormat("{0}={1}", pair.Key, pair.Value);
      }
      return Uri.EscapeDataString(res.ToString());
    }

    protected override void renderQuestion() {
      bool edit_mode = host.isModeEdit;
      if (file != null) {
        // seekForMedia yields null when the media is not found, and the storage lookup is then
        // skipped.
        string filePath = host.data.itemBody.seekForMedia(file, itemId);
        if (filePath != null) {
          filePath = host.data.storage.getTempFileRelative(filePath, false);
        }
        if (Media.isVideoFile(filePath)) {
          // Only .swf and .flv produce output; any other extension accepted by Media.isVideoFile
          // writes nothing.
          switch (System.IO.Path.GetExtension(filePath).ToLower()) {
            case ".swf":
              this.renderQuestionSwf(filePath, edit_mode);
              break;
            case ".flv":
              this.renderQuestionFlv(filePath, edit_mode);
              break;
          }
        }
      } else if (yt_linkId != string.Empty) {
        this.renderQuestionYouTube(edit_mode);
      }
    }

    /// <summary>
    /// Size starts at 320x240, is replaced by the file's size when ImageInfo.check succeeds, and
    /// then by each positive width or height set on the component. For example, a 640x480 file with
    /// width 400 and height 0 gives 400x480. A null path renders the 19x16 no-file image.
    /// </summary>
    private void renderQuestionSwf(string filePath, bool edit) {
      if (filePath != null) {
        int width = 320, height = 240;
        string mediaPath = Path.Combine(host.data.storage.tempPath, filePath);
        using (var imgInfo = new ImageInfo(mediaPath)) {
          if (imgInfo.check()) {
            width = imgInfo.Width;
            height = imgInfo.Height;
          }
          if (this.width > 0) {
            width = this.width;
          }
          if (this.height > 0) {
            height = this.height;
          }
        }
        TagFlash tag = new TagFlash(elementId, host.resolution);
        if (this.align == ALIGN.RIGHT) {
          tag.style = TO_RIGHT;
        }
        else if (this.align == ALIGN.LEFT) {
          tag.style = TO_LEFT;
        }
        tag.setSize(width, height);
        tag.scaleBase = this.scaleBase;
        if (edit) {
          tag.ondblclick = string.Format("edDblClick('{0}');", elementId);
        }
        tag.src = filePath;
        tag.border = this.border;
        tag.space = this.space;
        // Autoplays only outside edit mode and only when the area being rendered matches the mode:
        // the question area in question mode or the answer area in answer mode.
        tag.autoplay = this.autoplay && !edit && ((host.mode == Visualizer.MODE.QUESTION && host.renderedArea == AREATYPE.QUESTION) || (host.mode == Visualizer.MODE.ANSWER && host.renderedArea == AREATYPE.ANSWER));
        tag.loop = this.loop && !edit;
        tag.setArguments(this.args);
        if (host.mode == Visualizer.MODE.ANSWER) {
          // In answer mode the player also gets answerMode=true among its arguments.
          tag.addArgument("answerMode", "true");
        }
        this.appendObject(tag);
      } else {
        TagImg img = new TagImg(elementId, host.resolution);
        if (this.align == ALIGN.RIGHT) {
          img.style = TO_RIGHT;
        }
        else if (this.align == ALIGN.LEFT) {
          img.style = TO_LEFT;
        }
        img.setSize(19, 16);
        img.src = host.data.storage.getTempFileRelative("gadgets/imageNoFile.gif");
        img.class2 = "gfx";
        img.border = this.border;
        img.space = space;
        if (edit) {
          img.ondblclick = string.Format("edDblClick('{0}');", elementId);
        }
        this.appendObject(img);
      }
    }

    private void renderQuestionFlv(string filePath, bool edit) {
      if (filePath != null) {
        int width = 320, height = 240;
        string mediaPath = Path.Combine(host.data.storage.tempPath, filePath);
        using (var imgInfo = new ImageInfo(mediaPath)) {
          if (imgInfo.check()) {
            width = imgInfo.Width;
            height = imgInfo.Height;
          }
          if (this.width > 0) {
            width = this.width;
          }
          if (this.height > 0) {
            height = this.height;
          }
        }
        // FLV files play through the flvplayer.swf from the storage gadgets folder, with the video
        // as its source.
        string playerPath = host.data.storage.getTempFileRelative("gadgets/flvplayer.swf");
        TagFlashFLV tag = new TagFlashFLV(elementId, host.resolution);
        if (this.align == ALIGN.RIGHT) {
          tag.style = TO_RIGHT;
        }
        else if (this.align == ALIGN.LEFT) {
          tag.style = TO_LEFT;
        }
        tag.setSize(width, height);
        tag.scaleBase = this.scaleBase;
        tag.playerPath = playerPath;
        tag.src = filePath;
        tag.border = this.border;
        tag.allowFullScreen = allowFullScreen;
        tag.playStart = this.playStart;
        tag.playEnd = this.playEnd;
        tag.TimeOSD = false;
        if (edit) {
          tag.ondblclick = string.Format("edDblClick('{0}');", elementId);
        }
        tag.space = this.space;
        tag.autoplay = this.autoplay && !edit && ((host.mode == Visualizer.MODE.QUESTION && host.renderedArea == AREATYPE.QUESTION) || (host.mode == Visualizer.MODE.ANSWER && host.renderedArea == AREATYPE.ANSWER));
        tag.loop = this.loop && !edit;
        tag.setArguments(this.args);
        if (host.mode == Visualizer.MODE.ANSWER) {
          tag.addArgument("answerMode", "true");
        }
        this.appendObject(tag);
      } else {
        TagImg img = new TagImg(elementId, host.resolution);
        if (this.align == ALIGN.RIGHT) {
          img.style = TO_RIGHT;
        }
        else if (this.align == ALIGN.LEFT) {
          img.style = TO_LEFT;
        }
        img.setSize(19, 16);
        img.src = host.data.storage.getTempFileRelative("gadgets/imageNoFile.gif");
        img.class2 = "gfx";
        if (edit) {
          img.ondblclick = string.Format("edDblClick('{0}');", elementId);
        }
        img.border = this.border;
        img.space = space;
        this.appendObject(img);
      }
    }

    /// <summary>
    /// Unlike the file renderers, nothing is probed here; the component's width and height go to
    /// the tag as they are, including 0 when unset.
    /// </summary>
    private void renderQuestionYouTube(bool edit) {
      if (yt_linkId != string.Empty) {
        TagYouTube tag = new TagYouTube(elementId, host.resolution);
        if (this.align == ALIGN.RIGHT) {
          tag.style = TO_RIGHT;
        }
        else if (this.align == ALIGN.LEFT) {
          tag.style = TO_LEFT;
        }
        tag.setSize(this.width, this.height);
        tag.scaleBase = this.scaleBase;
        tag.border = this.border;
        tag.allowFullScreen = this.allowFullScreen;
        tag.linkID = this.yt_linkId;
        tag.lang = this.yt_lang;
        tag.HD = this.yt_hd;
        tag.relatedVideos = this.yt_related;
        tag.color = this.yt_color;
        if (edit) {
          tag.ondblclick = string.Format("edDblClick('{0}');", elementId);
        }
        tag.space = space;
        tag.autoplay = this.autoplay && !edit && ((host.mode == Visualizer.MODE.QUESTION && host.renderedArea == AREATYPE.QUESTION) || (host.mode == Visualizer.MODE.ANSWER && host.renderedArea == AREATYPE.ANSWER));
        tag.loop = this.loop && !edit;
        this.appendObject(tag);
      } else {
        TagImg img = new TagImg(elementId, host.resolution);
        if (this.align == ALIGN.RIGHT) {
          img.style = TO_RIGHT;
        }
        else if (this.align == ALIGN.LEFT) {
          img.style = TO_LEFT;
        }
        img.setSize(19, 16);
        img.src = host.data.storage.getTempFileRelative("gadgets/imageNoFile.gif");
        img.class2 = "gfx";
        img.border = this.border;
        img.space = space;
        if (edit) {
          img.ondblclick = string.Format("edDblClick('{0}');", elementId);
        }
        this.appendObject(img);
      }
    }

    protected override void renderAnswer() {
        this.renderQuestion();
    }

    /// <summary>
    /// Uses the component's size, or the file's size when either axis is zero and the file can be
    /// read. The size is then scaled or defaulted for the placeholder.
    /// </summary>
    protected override void renderEdit() {
      int width = this.width;
      int height = this.height;

      if (file != null) {
        if (width == 0 || height == 0) {
          string filePath = host.data.itemBody.seekForMedia(file, itemId);
          if (filePath != null) {
            filePath = host.data.storage.getTempFileRelative(filePath, false);
          }
          if (filePath != null) {
            string mediaPath = Path.Combine(host.data.storage.tempPath, filePath);
            using (var imgInfo = new ImageInfo(mediaPath)) {
              if (imgInfo.check()) {
                width = imgInfo.Width;
                height = imgInfo.Height;
              }
            }
          }
        }
      }


      // Both axes scale by the resolution width, integer division last. For example, 400x300 with
      // scaleBase 800 at resolution width 1024 gives 512x384.
      if ((scaleBase > 0) && (width > 0 && height > 0)) {
        width = width * Resolutions.getWidth(host.resolution) / scaleBase;
        height = height * Resolutions.getWidth(host.resolution) / scaleBase;
      }
      else if (width == 0 || height == 0) {
        width = 100;
        height = 100;
      }

      // The title lists id, file name or "YouTube", and final size; yt_linkId defaults to empty
      // rather than null, so with no file the label reads YouTube.
      string title = string.Format("{0}:{1} ({2}x{3})", elementId, (file != null) ? file : ((yt_linkId != null) ? "YouTube" : ""), width, height);
      string style = 
        "text-align:center; vertical-align: middle; background-color:#dbddff; " + 
        "border-left: 5px #3a3f99 solid; border-right: 5px #8b90f7 solid; " + 
        "border-top: 5px #3a3f99 solid; border-bottom: 5px #8b90f7 solid;";

      StringBuilder tag = new StringBuilder();
      tag.AppendFormat("<table id=`{0}` width=`{1}` height=`{2}` title=`{3}` style=`{4}` ondblclick=`edDblClick('{0}')`>", elementId, width, height, title, style);
      tag.AppendFormat("<tr><td><b>{0}</b></td></tr>", elementId);
      tag.AppendLine("</table>");
      this.appendObject(tag);
    }

    public override bool isInteractive {
      get {
        return false;
      }
    }

    /// <summary>
    /// Generic so tag helpers and a StringBuilder both go through StringBuilder.Append(object),
    /// which uses their ToString. CENTER adds a centering div only outside edit mode.
    /// </summary>
    private void appendObject<T>(T obj) {
      if (align == ALIGN.CENTER && host.mode != Visualizer.MODE.EDIT) {
        res.Append("<div style=`text-align: center;`>");
        res.Append(obj);
        res.Append("</div>");
      } else {
        res.Append(obj);
      }
    }

    /// <summary>
    /// A video has no searchable text, so a search never matches it.
    /// </summary>
    public override bool FindText(string pattern, RegexOptions opts) {
      return false;
    }

    public override framework.ComponentAnswer retrieveAnswer(mshtml.IHTMLDocument3 doc) {
      return null;
    }

    public override void setAnswerFirstCorrect() {
    }

    /// <summary>
    /// A non-interactive video always counts as fully correct.
    /// </summary>
    public override byte checkAnswer() {
      return 100;
    }

    /// <summary>
    /// Only file-based videos are checked. A missing file adds a nomedia message with the page
    /// number, and a found file adds its resolved path to the caller's usedMediaFiles list.
    /// </summary>
    public override string[] checkDefinition(DORDANOR.data.course.items.ItemBody item, List<string> usedMediaFiles) {
      List<string> res = new List<string>();
      if (this.file != null) {
        string path = item.seekForMedia(file, this.itemId);
        if (path == null) {
          res.Add(string.Format(data.Txt.get("validator.error.nomedia"), item.pageNum, this.file));
        } else {
          usedMediaFiles.Add(path);
        }
      }
      return res.ToArray();
    }
  }
}
