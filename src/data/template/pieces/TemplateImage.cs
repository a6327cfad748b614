/*
 * Holds one template image reference with a horizontal and a vertical alignment, read from and
 * written to an XML image element whose src attribute carries the file and whose align attribute
 * carries a space-separated alignment string. Every setter of file, hAlign and vAlign raises the
 * changed flag, so init, load and setAlign all mark the instance as changed, while the copy
 * constructor assigns the fields directly and leaves the flag false. setAlign and getAlign convert
 * between the enum pair and that text form.
 */
using System;
using System.Xml;
using System.Text;

namespace DORDANOR.data.template.pieces
{
    /// <summary>
    /// Image element.
    /// </summary>
    public class TemplateImage
    {
        public enum HALIGN { LEFT, CENTER, RIGHT };
        public enum VALIGN { TOP, MIDDLE, BOTTOM };

        /// <summary>
        /// If this value is set to true then the file property was changed and the old one is not
        /// longer in use and needs to be removed.
        /// </summary>
        private bool _changed;

        private string _file;
        private HALIGN _hAlign;
        private VALIGN _vAlign;

        public bool changed
        {
            get { return _changed; }
            set { _changed = value; }
        }

        public string file
        {
            get { return _file; }

            set
            {
                _file = value;
                _changed = true;
            }
        }

        public HALIGN hAlign
        {
            get { return _hAlign; }
            set { _hAlign = value; _changed = true; }
        }

        public VALIGN vAlign
        {
            get { return _vAlign; }
            set { _vAlign = value; _changed = true; }
        }


        public TemplateImage() { }

        public TemplateImage(TemplateImage prototype)
        {
            _file = prototype.file;
            _hAlign = prototype.hAlign;
            _vAlign = prototype.vAlign;
        }


        /// <summary>
        /// Resets the instance.
        /// </summary>
        public void init()
        {
            this.file = null;
            this.hAlign = HALIGN.LEFT;
            this.vAlign = VALIGN.TOP;
        }

        /// <summary>
        /// Loads and initializes this instance.
        /// </summary>
        public void load(XmlReader reader)
        {
            string att = reader.GetAttribute("src");

            // An absent attribute leaves the current value untouched, so values set before the
            // call, such as those from init, remain.
            if (att != null)
                this.file = att;

            att = reader.GetAttribute("align");

            if (att != null)
                setAlign(att);
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public void save(XmlTextWriter xml)
        {
            xml.WriteStartElement("image");
            xml.WriteAttributeString("src", this.file);
            xml.WriteAttributeString("align", getAlign());
            xml.WriteEndElement();
        }

        public void setAlign(string t)
        {
            // Center and middle are the fallback for a string that names neither side. Matching is
            // by substring, so "topleft" gives LEFT and TOP, and "left" wins over "right" when
            // both appear.
            hAlign = HALIGN.CENTER;
            vAlign = VALIGN.MIDDLE;

            t = t.ToLower();

            if (t.IndexOf("left") != -1)
                hAlign = HALIGN.LEFT;

            else if (t.IndexOf("right") != -1)
                hAlign = HALIGN.RIGHT;

            if (t.IndexOf("top") != -1)
                vAlign = VALIGN.TOP;

            else if (t.IndexOf("bottom") != -1)
                vAlign = VALIGN.BOTTOM;
        }

        public string getAlign()
        {
            string rt;

            switch (hAlign)
            {
                case HALIGN.LEFT: rt = "left "; break;
                case HALIGN.RIGHT: rt = "right "; break;
                default: rt = "center "; break;
            }

            // MIDDLE has no case, so a centred image yields "center " with a trailing space;
            // setAlign reads that back as CENTER and MIDDLE again.
            switch (vAlign)
            {
                case VALIGN.TOP: rt += "top"; break;
                case VALIGN.BOTTOM: rt += "bottom"; break;
            }

            return rt;
        }

        public override string ToString()
        {
            StringBuilder res = new StringBuilder();

            // A null file prints as a pair of empty quotes.
            res.AppendFormat("\"{0}\"", this.file);

            return res.ToString();
        }
    }
}
