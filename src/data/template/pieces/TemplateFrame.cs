/*
 * Holds a frame's border style for a template piece: pixel thickness, color and line style. It
 * loads these from XML attributes, saves them back as a "frame" element and formats them as a
 * border shorthand string. The property setters raise a changed flag that nothing here clears. The
 * copy constructor writes the backing fields directly, so it leaves the flag alone. getType and
 * setType convert between the enum and lowercase names, and any unknown name falls back to solid.
 */
using System.Xml;
using DORDANOR.visualize.helpers;
using System.Text;
using System;

namespace DORDANOR.data.template.pieces
{
    public class TemplateFrame
    {
        /// <summary> Template frame style type </summary>
        public enum TYPE { SOLID, DOTTED, DASHED, DOUBLE, GROOVE, RIDGE, INSET, OUTSET };

        /// <summary> Determines if the object has been changed </summary>
        private Boolean _changed;

        /// <summary> Pixel thickness of the frame </summary>
        private Int32 _thickness;

        /// <summary> HTML color of the frame </summary>
        private HtmlColor _color;

        /// <summary> Type of the frame </summary>
        private TYPE _type;

        // ---------------------------------------------------------------------
        // Public object parameters
        // ---------------------------------------------------------------------
        public Boolean changed
        {
            get { return _changed; }
            // Callers reset the flag only through this setter; no code here sets it back to false.
            set { _changed = value; }
        }

        public Int32 thickness
        {
            get { return _thickness; }
            set { _thickness = value; _changed = true; }
        }

        public HtmlColor color
        {
            get { return _color; }
            set { _color = value; _changed = true; }
        }

        public TYPE type
        {
            get { return _type; }
            set { _type = value; _changed = true; }
        }

        // ---------------------------------------------------------------------
        // Interface methods
        // ---------------------------------------------------------------------

        public TemplateFrame() { }

        /// <summary>
        /// Fields are assigned directly, so a copied frame starts with changed false. A new
        /// HtmlColor is built only when the prototype has a color; otherwise color stays null.
        /// </summary>
        public TemplateFrame(TemplateFrame prototype)
        {
            _thickness = prototype.thickness;
            if (prototype.color != null) _color = new HtmlColor(prototype.color);
            _type = prototype.type;
        }

        /// <summary>
        /// Loads in the default template settings.
        /// </summary>
        public void init()
        {
            // These defaults go through the property setters, so calling init marks the frame as
            // changed.
            thickness = 1;
            color = new HtmlColor("#000000");
            type = TYPE.SOLID;
        }

        /// <summary>
        /// Loads the style information from the xml reader.
        /// </summary>
        public void load(XmlReader reader)
        {
            String s;

            s = reader.GetAttribute("thickness");
            // A missing attribute keeps the current value. XmlConvert.ToInt16 throws for
            // non-integer text and for values outside the Int16 range, such as 40000.
            if (s != null) thickness = XmlConvert.ToInt16(s);
            s = reader.GetAttribute("color");
            if (s != null) color = new HtmlColor(s);
            s = reader.GetAttribute("type");
            // Unrecognised text such as "wavy" becomes SOLID through setType's default branch.
            if (s != null) setType(s);
        }

        /// <summary>
        /// Saves all the frame settings in the provided XML textwriter
        /// </summary>
        public void save(XmlTextWriter xml)
        {
            // Start element
            xml.WriteStartElement("frame");

            // Frame properties
            xml.WriteAttributeString("thickness", XmlConvert.ToString(thickness));
            // color must already be set by init, load or a prototype that has a color, because
            // ToString is called on it directly.
            xml.WriteAttributeString("color", color.ToString());
            xml.WriteAttributeString("type", getType());

            // End element
            xml.WriteEndElement();
        }

        public String getType()
        {
            switch (type)
            {
                case TYPE.DOTTED: return "dotted";
                case TYPE.DASHED: return "dashed";
                case TYPE.DOUBLE: return "double";
                case TYPE.GROOVE: return "groove";
                case TYPE.RIDGE: return "ridge";
                case TYPE.INSET: return "inset";
                case TYPE.OUTSET: return "outset";
                // The default branch covers SOLID and any enum value not listed above.
                default: return "solid";
            }
        }

        public void setType(String t)
        {
            switch (t)
            {
                case "dotted": type = TYPE.DOTTED; break;
                case "dashed": type = TYPE.DASHED; break;
                case "double": type = TYPE.DOUBLE; break;
                case "groove": type = TYPE.GROOVE; break;
                case "ridge": type = TYPE.RIDGE; break;
                case "inset": type = TYPE.INSET; break;
                case "outset": type = TYPE.OUTSET; break;
                default: type = TYPE.SOLID; break;
            }
        }

        public override String ToString()
        {
            // With the init defaults this yields "1px solid " followed by the color's own string
            // form.
            StringBuilder sb = new StringBuilder();

            // Dimensions and style
            sb.AppendFormat("{0}px {1} {2}", thickness, getType(), color);

            return sb.ToString();
        }
    }
}
