/*
 * Wraps a Color that is read from and written as a "#RRGGBB" hex string, where an empty string
 * stands for Color.Empty. Parsed colors are held opaque, and ToString(int) renders the same RGB as
 * a CSS rgba string.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Globalization;

namespace DORDANOR.data.template
{
    public class HtmlColor
    {
        //transparent color that can represent easily in memory and on HDD
        public static Color TransparentColor = Color.FromArgb(255, 0, 255);

        private Color _color;
        public Color color { get { return _color; } }

        public HtmlColor(string value)
        {
            _color = Color.Empty;

            if (value != null && value.Length > 0)
            {
                if (value.StartsWith("#")) value = value.Substring(1);
                // The leading '#' is optional, and text that is not hex throws. The mask keeps
                // only the RGB bits and forces alpha to 255, so "80FF0000" becomes 0xFFFF0000.
                uint argb = UInt32.Parse(value, NumberStyles.HexNumber);
                argb = argb & 0x00FFFFFF;
                argb = argb | 0xFF000000;

                _color = Color.FromArgb((int)argb);
            }
        }

        public HtmlColor(Color col)
        {
            _color = col;
        }

        /// <summary>
        /// Copies by round-tripping through ToString, so an empty prototype stays empty and any
        /// alpha becomes 255.
        /// </summary>
        public HtmlColor(HtmlColor prototype)
            :this(prototype.ToString())
        {
        }

        //
        // INTERFACE
        //

        public void save(XmlTextWriter xml)
        {
            xml.WriteAttributeString("color", this.ToString());
        }

        public bool isTransparent()
        {
            // Compares only the RGB channels against TransparentColor's values and ignores alpha.
            return (_color.R == 0xFF && _color.G == 00 && _color.B == 0xFF);
        }

        //
        //  overrides
        //

        public override string ToString()
        {
            if (_color == Color.Empty) return "";
            int clr = _color.ToArgb() & 0x00FFFFFF;
            return string.Format("#{0:X6}", clr);
        }

        public string ToString(int alpha)
        {
            // The alpha argument is in hundredths: 75 gives "0.75" and 100 gives "1.00".
            return string.Format("rgba({0}, {1}, {2}, {3}.{4:00})", _color.R, _color.G, _color.B, alpha / 100, alpha % 100);
        }
    }
}
