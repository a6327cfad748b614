/*
 * Builds HTML object and embed markup for an embedded YouTube player from a set of settable
 * properties. ToString scales the size against the resolution's width and adds style, border,
 * margin and a double-click handler. It also takes the player address from build_src, which
 * appends query flags to the base address and linkID. reset clears size, style and play options,
 * but leaves linkID, lang, color, HD, allowFullScreen and relatedVideos as they were.
 */
using System.Collections.Generic;

namespace DORDANOR.visualize.helpers
{
    public class TagYouTube
    {
        public const string TAG           = "youtube";
        public const string URL_BASE      = "http://www.youtube.com/v/";

        /// <summary>
        /// Used only in ToString, as the width that scaled sizes are measured against.
        /// </summary>
        RESOLUTION res;
        Dictionary<string, string> args;

        int _width;     public int width { get { return _width; } set { _width = value; } }
        int _height;    public int height { get { return _height; } set { _height = value; } }
        int _space;     public int space { get { return _space; } set { _space = value; } }
        int _scaleBase; public int scaleBase { get { return _scaleBase; } set { _scaleBase = value; } }
        string _id;     public string id { get { return _id; } set { _id = value; } }
        string _style;  public string style { get { return _style; } set { _style = value; } }
        bool _border;   public bool border { get { return _border; } set { _border = value; } }
        bool _autoplay; public bool autoplay { get { return _autoplay; } set { _autoplay = value; } }
        bool _loop;     public bool loop { get { return _loop; } set { _loop = value; } }
        string _ondblclick; public string ondblclick { get { return _ondblclick; } set { _ondblclick = value; } }
        bool _allowFullScreen; public bool allowFullScreen { get { return _allowFullScreen; } set { _allowFullScreen = value; } }
        string _linkID; public string linkID { get { return _linkID; } set { _linkID = value; } }
        bool _relatedVideos; public bool relatedVideos { get { return _relatedVideos; } set { _relatedVideos = value; } }
        bool _hd; public bool HD { get { return _hd; } set { _hd = value; } }
        string _lang; public string lang { get { return _lang; } set { _lang = value; } }
        string _color; public string color { get { return _color; } set { _color = value; } }

        public TagYouTube(string id, RESOLUTION res)
        {
            this.res = res;
            reset(id);
        }

        /// <summary>
        /// Reusing an instance through reset keeps the previous linkID, lang, color and the HD,
        /// full-screen and related-video flags, and starts a fresh args dictionary.
        /// </summary>
        public void reset(string id)
        {
            this.id = id;
            width = 0;
            height = 0;
            scaleBase = 0;
            space = 0;
            border = false;
            autoplay = false;
            ondblclick = null;
            style = null;
            args = new Dictionary<string, string>();
            loop = false;
        }

        public void setSize(int w, int h)
        {
            width = w;
            height = h;
        }
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            int width = this.width;
            int height = this.height;
            // Multiplication comes before the integer division, so little precision is lost. For
            // example width 400 and height 300 with scaleBase 800 and a resolution width of 1024
            // give 512 and 384.
            if (scaleBase > 0)
            {
                width = width * Resolutions.getWidth(res) / scaleBase;
                height = height * Resolutions.getWidth(res) / scaleBase;
            }
            string sbSrc = build_src();

            // Attribute values are quoted with backticks, and id fills both the id and the name
            // attribute.
            sb.AppendFormat("<object id=`{0}` name=`{0}` type=`application/x-shockwave-flash` pluginspage=`http://www.macromedia.com/go/getflashplayer` classid=`clsid:D27CDB6E-AE6D-11cf-96B8-444553540000` width=`{1}` height=`{2}`",
                id, width, height);

            // The style attribute is always written, even when empty. With border on and space 5
            // it holds " border: 1px solid Black; margin: 5px;", and style text is appended with
            // no separator.
            sb.Append(" style=`");
            if (border) sb.Append(" border: 1px solid Black;");
            if (space > 0) sb.AppendFormat(" margin: {0}px;", space);
            if (style != null) sb.Append(style);
            sb.Append("`");

            if (ondblclick != null)
                sb.AppendFormat(" ondblclick=`{0}`", ondblclick);

            sb.AppendLine(">");
            // AppendFormat adds no line break, so this parameter and the next line share one line.
            sb.AppendFormat("<param name=`movie` value=`{0}` />", sbSrc);
            sb.AppendLine("<param name=`scale` value=`exactfit` />");
            sb.AppendLine("<param name=`wmode` value=`window` />");
            sb.AppendLine("<param name=`menu` value=`false` />");
            sb.AppendLine("<param name=`allowScriptAccess` value=`always` />");
            // The loop and allowFullScreen parameters are always true here; the loop and
            // allowFullScreen properties only change the flags in the address.
            sb.AppendLine("<param name=`loop` value=`true` />");
            sb.AppendLine("<param name=`allowFullScreen` value=`true` />");
            sb.AppendFormat("<embed src=`{0}` width=`{1}` height=`{2}` type=`application/x-shockwave-flash` allowScriptAccess=`always` menu=`false`></embed>",
                sbSrc, width, height);
            sb.AppendLine("</object>");

            return sb.ToString();
        }

        /// <summary>
        /// For linkID "abc", full screen off, lang "en", related videos off and autoplay on, the
        /// result is the base address, then "abc&amp;fs=0&amp;hl=en&amp;rel=0&amp;autoplay=1"; the
        /// flags start with &amp; rather than ?.
        /// </summary>
        private string build_src()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(URL_BASE);
            sb.Append(linkID);
            sb.AppendFormat("&fs={0}", allowFullScreen ? "1" : "0");
            // A null lang is not equal to string.Empty, so it still appends "&hl=" with an empty
            // value; color behaves the same way below.
            if (lang != string.Empty) sb.AppendFormat("&hl={0}", lang);
            sb.AppendFormat("&rel={0}", relatedVideos ? "1" : "0");
            if (autoplay) sb.Append("&autoplay=1");
            if (loop) sb.Append("&loop=1");
            if (this.HD) sb.Append("&hd=1");
            if (color != string.Empty) sb.AppendFormat("&color2={0}", color);
            return sb.ToString();

        }
    }
}
