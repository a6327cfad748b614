/*
 * Holds an area's offset from a chosen page corner, with a changed flag that each setter raises.
 * load reads the x, y and corner attributes of the dimensions element, and save writes them back
 * together with the width and height of a TemplateSize. The two classes therefore share that one
 * element.
 */
using System.Text;
using System.Xml;

namespace DORDANOR.data.template.pieces {
  /// <summary>
  /// Where an area stands on the page: offsets from one of the page's corners. Kept with the area's
  /// size in the dimensions element of template.xml.
  /// </summary>
  public class TemplateLocation {
    public enum CORNER { LEFT_TOP, RIGHT_TOP, LEFT_BOTTOM, RIGHT_BOTTOM };

    private bool _changed;
    private int _offsetX;
    private int _offsetY;
    private CORNER _corner;

    public bool changed { get { return _changed; } set { _changed = value; } }
    public int offsetX { get { return _offsetX; } set { _offsetX = value; _changed = true; } }
    public int offsetY { get { return _offsetY; } set { _offsetY = value; _changed = true; } }
    public CORNER corner { get { return _corner; } set { _corner = value; _changed = true; } }

    public TemplateLocation() { }

    /// <summary>
    /// Copies the fields directly, so the new location starts with changed false.
    /// </summary>
    public TemplateLocation(TemplateLocation prototype) {
      _offsetX = prototype.offsetX;
      _offsetY = prototype.offsetY;
      _corner = prototype.corner;
    }

    /// <summary>
    /// Goes through the setters, so resetting to the top-left corner with zero offsets marks the
    /// location changed.
    /// </summary>
    public void init() {
      offsetX = 0;
      offsetY = 0;
      corner = CORNER.LEFT_TOP;
    }

    /// <summary>
    /// A missing attribute keeps the current value. Offsets are parsed as 16-bit numbers, so text
    /// outside -32768..32767 throws. Values go through the setters, so a load marks the location
    /// changed.
    /// </summary>
    public void load(XmlReader reader) {
      string temp = reader.GetAttribute("x");
      if (temp != null) offsetX = XmlConvert.ToInt16(temp);
      temp = reader.GetAttribute("y");
      if (temp != null) offsetY = XmlConvert.ToInt16(temp);
      temp = reader.GetAttribute("corner");
      // Hyphens become underscores and case is ignored, so "right-bottom" parses to RIGHT_BOTTOM;
      // an unknown name throws.
      if (temp != null) corner = (CORNER)System.Enum.Parse(typeof(CORNER), temp.Replace('-', '_'), true);
    }

    /// <summary>
    /// Writes the whole dimensions element: this location and the size.
    /// </summary>
    public void save(XmlTextWriter xml, TemplateSize size) {
      xml.WriteStartElement("dimensions");
      xml.WriteAttributeString("x", XmlConvert.ToString(offsetX));
      xml.WriteAttributeString("y", XmlConvert.ToString(offsetY));
      // The inverse of the parse in load: RIGHT_BOTTOM is written as right-bottom.
      xml.WriteAttributeString("corner", corner.ToString().ToLower().Replace('_', '-'));
      xml.WriteAttributeString("width", XmlConvert.ToString(size.width));
      xml.WriteAttributeString("height", XmlConvert.ToString(size.height));
      xml.WriteEndElement();
    }

    public override string ToString() {
      StringBuilder sb = new StringBuilder();
      sb.AppendFormat("{0} + {1}, {2}", corner, offsetX, offsetY);
      return sb.ToString();
    }
  }
}
