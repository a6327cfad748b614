/*
 * Holds four integer page margins together with a changed flag, which every margin setter raises.
 * The margins load from attributes of the reader's current XML element and save as a "margins"
 * element with all four attributes. The copy constructor writes the backing fields directly, so a
 * copy starts with the flag cleared.
 */
using System.Xml;

namespace DORDANOR.data.template.pieces
{
    public class TemplateMargins
    {
        /// <summary>
        /// Each margin setter sets this to true, even when the value stays the same. Only the
        /// changed setter clears it.
        /// </summary>
        private bool _changed;
        private int _left;
        private int _right;
        private int _top;
        private int _bottom;

        public bool changed
        {
            set { _changed = value; }
            get { return _changed; }
        }

        public int left
        {
            set
            {
                _left = value;
                _changed = true;
            }
            get { return _left; }
        }

        public int right
        {
            set
            {
                _right = value;
                _changed = true;
            }
            get { return _right; }
        }

        public int top
        {
            set
            {
                _top = value;
                _changed = true;
            }
            get { return _top; }
        }

        public int bottom
        {
            set
            {
                _bottom = value;
                _changed = true;
            }
            get { return _bottom; }
        }

        public TemplateMargins()
        { }

        /// <summary>
        /// Skips the setters, so the copy's changed flag stays false even when the prototype's flag
        /// is true.
        /// </summary>
        public TemplateMargins(TemplateMargins prototype)
        {
            this._left = prototype.left;
            this._right = prototype.right;
            this._top = prototype.top;
            this._bottom = prototype.bottom;
        }

        /// <summary>
        /// Each attribute that is present goes through its setter and marks the margins changed. A
        /// missing attribute leaves its margin and the flag untouched. XmlConvert.ToInt16 throws on
        /// text that is not an integer or is outside -32768..32767.
        /// </summary>
        public void load(XmlReader reader)
        {
            string s;
            s = reader.GetAttribute("left");
            if (s != null)
                left = XmlConvert.ToInt16(s);
            s = reader.GetAttribute("right");
            if (s != null)
                right = XmlConvert.ToInt16(s);
            s = reader.GetAttribute("top");
            if (s != null)
                top = XmlConvert.ToInt16(s);
            s = reader.GetAttribute("bottom");
            if (s != null)
                bottom = XmlConvert.ToInt16(s);
        }

        /// <summary>
        /// Always writes all four attributes, whether they changed or not, and leaves the changed
        /// flag as it is.
        /// </summary>
        public void save(XmlTextWriter xml)
        {
            xml.WriteStartElement("margins");
            xml.WriteAttributeString("left", XmlConvert.ToString(left));
            xml.WriteAttributeString("right", XmlConvert.ToString(right));
            xml.WriteAttributeString("top", XmlConvert.ToString(top));
            xml.WriteAttributeString("bottom", XmlConvert.ToString(bottom));
            xml.WriteEndElement();
        }

        /// <summary>
        /// Lists the margins as left, right, top, bottom; for example left 10, right 20, top 5 and
        /// bottom 5 give "10, 20, 5, 5".
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.AppendFormat("{0}, {1}, ", this.left, this.right);
            builder.AppendFormat("{0}, {1}", this.top, this.bottom);
            return builder.ToString();
        }
    }
}
