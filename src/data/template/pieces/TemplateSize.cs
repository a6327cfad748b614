using System.Windows.Forms;
using System.Text;

namespace DORDANOR.data.template.pieces {
  public class TemplateSize {

    //.=== Fields ======================================
    private bool _changed;
    private int _width;
    private int _height;

    //.=== Properties ==================================
    public bool changed { get { return _changed; } set { _changed = value; } }

    /// the width of the card in points
    public int width { get { return _width;} set { _width = value; if (_width < 30) { _width = 30; } _changed = true; } }

    /// the height of the card in points
    public int height { get { return _height; } set { _height = value; if (_height < 14) { _height = 14; } _changed = true; } }

    //.=== Constructors ==================================

    /// empty constructor
    public TemplateSize() { }

    public TemplateSize( TemplateSize prototype ) {
      // Copies through the fields, so the new object starts with changed false whatever the
      // prototype's flag is.
      _width = prototype.width;
      _height = prototype.height;
    }


    //.=== Methods =========================================

    /** initialize the size object after it has been created */
    public void init() {
      // The setters clamp width to at least 30 and height to at least 14, so after init the size
      // is 30 x 24, not 24 x 24, and changed is true.
      width = 24;
      height = 24;
    }

    public void load( System.Xml.XmlReader reader ) {
      // load the size of the card shape associated with this template
      string temp = reader.GetAttribute( "width" );
      if (temp != null) {
        // ToInt16 throws on text that is not a 16-bit integer, and a value below the minimum is
        // raised to it; an absent attribute leaves the current value and the changed flag
        // untouched.
        width = System.Xml.XmlConvert.ToInt16( temp );
      }
      temp = reader.GetAttribute( "height" );
      if (temp != null) {
        height = System.Xml.XmlConvert.ToInt16( temp );
      }
    }

    //.=== Overrides =======================================

    public override string ToString() {
      System.Text.StringBuilder sb = new StringBuilder();
      sb.AppendFormat("{0} x {1}", width, height);

      return sb.ToString();
    }
  }
}
