/*
 * Holds a shadow's depth, blend and resize values, which are loaded from and saved to the
 * attributes of a "shadow" element. Each property setter marks the object as changed, so callers
 * can detect edits and reset the flag through the changed property.
 */
using System.Text;
using System.Xml;

namespace DORDANOR.data.template.pieces
{
    public class TemplateShadow
    {
        private bool _changed = false;
        public bool changed { get { return _changed; } set { _changed = value; } }

        private int _depth;
        public int depth { get { return _depth; } set { _depth = value; _changed = true; } }

        private int _blend;
        public int blend { get { return _blend; } set { _blend = value; _changed = true; } }

        private int _resize;
        public int resize { get { return _resize; } set { _resize = value; _changed = true; } }

        public TemplateShadow()
        {

        }

        /// <summary>
        /// Copies the fields directly and bypasses the setters, so the copy starts with changed set
        /// to false.
        /// </summary>
        public TemplateShadow(TemplateShadow prototype)
        {
            _depth = prototype.depth;
            _blend = prototype.blend;
            _resize = prototype.resize;
        }

        public void init()
        {
            // Assigns through the setters, so applying the defaults also sets changed.
            depth = 3;
            blend = 40;
            resize = 0;
        }

        //loads cfg xml
        public void load(XmlReader reader)
        {
            // A missing attribute keeps its current value; text that is not numeric or falls
            // outside the Int16 range throws.
            string s = reader.GetAttribute("depth");
            if (s != null) depth = XmlConvert.ToInt16(s);
            s = reader.GetAttribute("blend");
            if (s != null) blend = XmlConvert.ToInt16(s);
            s = reader.GetAttribute("resize");
            if (s != null) resize = XmlConvert.ToInt16(s);
        }

        //saves cfg xml
        public void save(XmlTextWriter xml)
        {
            xml.WriteStartElement("shadow");
            xml.WriteAttributeString("depth", XmlConvert.ToString(depth));
            xml.WriteAttributeString("blend", XmlConvert.ToString(blend));
            xml.WriteAttributeString("resize", XmlConvert.ToString(resize));
            xml.WriteEndElement();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // For example, depth 3 and blend 40 give "3px, 40%", and a resize of 5 appends "
            // (5px)".
            sb.AppendFormat("{0}px, {1}%", depth, blend);
            if (resize != 0) sb.AppendFormat(" ({0}px)", resize);
            return sb.ToString();
        }
    }
}
