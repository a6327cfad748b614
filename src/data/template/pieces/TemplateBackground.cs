/*
 * Holds a template member's background colour, image and frame, tracks whether any of them
 * changed, and writes them as one background element.
 */
using System.Xml;

namespace DORDANOR.data.template.pieces {
  /// <summary>
  /// The background of a template member: a colour, an optional image and an optional frame.
  /// </summary>
  public class TemplateBackground {
    private bool _changed;
    private HtmlColor _color;
    private TemplateImage _image;
    private TemplateFrame _frame;

    /// <summary>
    /// Reads as changed when this object, its image or its frame is changed; setting it passes the
    /// same value on to the image and frame that exist.
    /// </summary>
    public bool changed {
      get { return _changed || (_image != null && _image.changed) || (_frame != null && _frame.changed); }
      set {
        _changed = value;
        if (_image != null) _image.changed = value;
        if (_frame != null) _frame.changed = value;
      }
    }
    public HtmlColor color { get { return _color; } set { _color = value; _changed = true; } }
    public TemplateImage image { get { return _image; } set { _image = value; _changed = true; } }
    public TemplateFrame frame { get { return _frame; } set { _frame = value; _changed = true; } }

    public TemplateBackground() { }

    /// <summary>
    /// Each part that exists is rebuilt from the prototype's part through its own copy constructor.
    /// The fields are set directly, bypassing the setters, so _changed starts false.
    /// </summary>
    public TemplateBackground(TemplateBackground prototype) {
      if (prototype.color != null) _color = new HtmlColor(prototype.color);
      if (prototype.image != null) _image = new TemplateImage(prototype.image);
      if (prototype.frame != null) _frame = new TemplateFrame(prototype.frame);
    }

    /// <summary>
    /// Null parts are left out, so a background with nothing set is written as an empty element;
    /// the order is colour, image, frame.
    /// </summary>
    public void save(XmlTextWriter xml) {
      xml.WriteStartElement("background");
      if (color != null) color.save(xml);
      if (image != null) image.save(xml);
      if (frame != null) frame.save(xml);
      xml.WriteEndElement();
    }
  }
}
