/*
 * Builds an HTML img element from settable properties, optionally rescales its size for a display
 * resolution, and returns it as text from ToString. Attribute values are written between
 * backticks, and this class does not turn them into double quotes.
 */
using System;
using System.Text;
using System.Web;

namespace DORDANOR.visualize.helpers
{
    public class TagImg : interfaces.ITag
    {
        /// <summary>
        /// Display resolution that ToString uses together with scaleBase to rescale width and
        /// height.
        /// </summary>
        protected RESOLUTION res;

        private Int32   _width  = 0;
        private Int32   _height = 0;
        private Int32   _space  = 0;
        private Int32   _scaleBase = 0;
        private String  _id     = null;
        private String  _src    = null;
        private String  _class2 = null;
        private String  _style  = null;
        private String  _alt    = null;
        private Boolean _border = false;

        private String _ondblclick = null;
        private String _onclick = null;
        private String _title   = null;

        public Int32 width       { get => _width;  set => _width = value; }
        public Int32 height      { get => _height; set => _height  = value; }
        public Int32 space       { get => _space;  set => _space = value; }
        public Int32 scaleBase   { get => _scaleBase; set => _scaleBase = value; }
        public String id         { get => _id;     set => _id  = value; }
        public String src        { get => _src;    set => _src = value; }
        public String class2     { get => _class2; set => _class2 = value; }
        public String style      { get => _style;  set => _style = value; }
        public String alt        { get => _alt;    set => _alt = value; }
        public Boolean border    { get => _border; set => _border = value; }
        public String ondblclick { get => _ondblclick; set => _ondblclick = value; }
        public String onclick    { get => _onclick; set => _onclick = value; }
        public String title      { get => _title;  set => _title = value; }

        public TagImg(String id, RESOLUTION res)
        {
            this.res = res;
            reset(id);          
        }

        /// <summary>
        /// Lets one instance be reused for another element by setting the given id and clearing the
        /// properties listed here back to null, zero or false.
        /// </summary>
        public void reset(String id)
        {
            this.id   = id;
            width  = 0;
            height = 0;
            space  = 0;
            src    = null;
            class2 = null;
            style  = null;
            alt    = null;
            border = false;
            ondblclick = null;
            onclick = null;
            title = null;
        }

        public void setSize(Int32 w, Int32 h)
        {       
            width = w;
            height = h;
        }

        public override String ToString()
        {
            StringBuilder result = new StringBuilder();

            Int32 w = width;
            Int32 h = height;
            // Scales both dimensions by the width Resolutions.getWidth returns for res, divided by
            // scaleBase, in integer arithmetic with the multiplication done first. For example,
            // 400x300 with scaleBase 800 and a resolution width of 1024 gives 512x384.
            if (scaleBase > 0)
            {
                w = w * Resolutions.getWidth(res) / scaleBase;
                h = h * Resolutions.getWidth(res) / scaleBase;
            }

            result.Append("<img");
                
            // The size attributes are written only as a pair and only when both are positive;
            // otherwise the browser uses the file's own size.
            if (w > 0 && h > 0)
                result.AppendFormat(" width=`{0}` height=`{1}`", w, h);

            // src and id are always written, and a null value formats as an empty string.
            result.AppendFormat(" src=`{0}` border=`{1}`",        src, border ? "1" : "0");
            result.AppendFormat(" id=`{0}`",                      id);
                
            if (class2 != null)
                result.AppendFormat(" class=`{0}`",               class2);

            if (style != null)
                result.AppendFormat(" style=`{0}`",               style);

            // A single space value gives equal vertical and horizontal margins.
            if (space > 0)
                result.AppendFormat(" vspace=`{0}` hspace=`{1}`", space, space);

            if (ondblclick != null)
                result.AppendFormat(" ondblclick=`{0}`",          ondblclick);

            if (onclick != null)
                result.AppendFormat(" onclick=`{0}`",             onclick);

            if (alt != null)
                result.AppendFormat(" alt=`{0}`",                 alt);

            if (title != null)
                result.AppendFormat(" title=`{0}`",               title);

            result.AppendFormat("/>");
            
            return result.ToString();
        }
    }
}
