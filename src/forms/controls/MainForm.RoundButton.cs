/*
 * A PictureBox that acts as an image button, swapping its Image among normal, hover,
 * checked-hover, down and disabled pictures as the mouse moves, presses and releases and as
 * Enabled changes. Assigning imageNormal wires up the event handlers and sizes the control to
 * whichever resting picture getNormalImage picks at that moment. In checkbox mode Checked can stay
 * true, and the resting picture is then the down image. RoundButton and ConstPanel both ignore
 * form scaling, so their pixel size stays fixed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DORDANOR.forms.controls {
  public class RoundButton : PictureBox {
    private Image _imageNormal;
    private Image _imageHover;
    private Image _imageCheckedHover;
    private Image _imageDown;
    private Image _imageDisabled;
    private string _toolTipText;
    private bool _checkboxMode;
    private bool _checked;

    public RoundButton() {
      SetStyle(ControlStyles.FixedHeight, true);
      SetStyle(ControlStyles.FixedWidth, true);
    }

    /// <summary>
    /// Returning without calling the base skips automatic font and DPI rescaling, so together with
    /// the fixed-width and fixed-height styles the bounds stay as the image size set them.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
      // let me preserve original size of image control
      return;
    }

    [RefreshProperties(RefreshProperties.Repaint)]
    public Image imageNormal {
      get { return _imageNormal; }

      // The mouse and EnabledChanged handlers are attached only here, so until this is assigned,
      // hovering or pressing changes nothing; Size follows the chosen picture only when it is
      // non-null.
      set {
        _imageNormal = value;
        MouseEnter += new EventHandler(mouseEnter);
        MouseLeave += new EventHandler(mouseLeave);
        MouseDown += new MouseEventHandler(mouseDown);
        MouseUp += new MouseEventHandler(mouseUp);
        MouseHover += new EventHandler(mouseHover);
        EnabledChanged += new EventHandler(enabledChanged);
        Image normalImage = getNormalImage();
        if (normalImage != null) {
          Size = normalImage.Size;
        } //if
        Image = normalImage;
      }
    }
    [RefreshProperties(RefreshProperties.Repaint)]
    public Image imageHover {
      get { return _imageHover; }
      set {
        _imageHover = value;
      }
    }

    [RefreshProperties(RefreshProperties.Repaint)]
    public Image imageCheckedHover {
      get { return _imageCheckedHover; }
      set {
        _imageCheckedHover = value;
      }
    }
    [RefreshProperties(RefreshProperties.Repaint)]
    public Image imageDown {
      get { return _imageDown; }
      set {
        _imageDown = value;
      }
    }
    [RefreshProperties(RefreshProperties.Repaint)]
    public Image imageDisabled {
      get { return _imageDisabled; }
      set {
        _imageDisabled = value;
      }
    }
    [Editor(
      "System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
      typeof(System.Drawing.Design.UITypeEditor))]
    [Localizable(true)]
    public string ToolTipText {
      get { return _toolTipText; }
      set {
        _toolTipText = value;
        // Registers this control's text on the tooltip instance that all RoundButtons share.
        tip.SetToolTip(this, _toolTipText);
      }
    }
    [RefreshProperties(RefreshProperties.Repaint)]
    public bool CheckboxMode {
      get { return _checkboxMode; }
      set {
        _checkboxMode = value;
      }
    }
    [RefreshProperties(RefreshProperties.Repaint)]
    public bool Checked {
      get { return _checked; }
      set {
        // Outside checkbox mode the value is forced to false, so Checked cannot stick; the resting
        // picture is chosen again at once.
        _checked = _checkboxMode ? value : false;
        Image = getNormalImage();
      }
    }
    protected void mouseEnter(object sender, EventArgs e) {
      // While checked, hovering shows the checked-hover picture instead of the plain hover one.
      Image = _checked ? _imageCheckedHover : _imageHover;
    }
    protected void mouseLeave(object sender, EventArgs e) {
      Image = getNormalImage();
    }
    protected void mouseDown(object sender, MouseEventArgs e) {
      Image = _imageDown;
    }
    protected void mouseUp(object sender, MouseEventArgs e) {
      // Releasing restores the resting picture, which is the down picture again when checked, so a
      // checked button keeps looking pressed.
      Image = getNormalImage();
    }
    protected void mouseHover(object sender, EventArgs e) {
    }
    protected void enabledChanged(object sender, EventArgs e) {
      Image = getNormalImage();
      Refresh();
    }
    /// <summary>
    /// Priority order: disabled wins over checked, checked shows the down picture, otherwise the
    /// normal one; any of these may be null, and then no picture is shown.
    /// </summary>
    private Image getNormalImage() {
      if (!Enabled) return _imageDisabled;
      else {
        if (!_checked) return _imageNormal;
        else return _imageDown;
      }
    }
    /// <summary>
    /// Static, so one tooltip component serves every instance.
    /// </summary>
    private static ToolTip tip = new ToolTip();
  }

  /// <summary>
  /// A panel whose own size and whose children ignore form scaling: ScaleControl does nothing and
  /// ScaleChildren reports false.
  /// </summary>
  public class ConstPanel : Panel {
    public ConstPanel() {
      SetStyle(ControlStyles.FixedHeight, true);
      SetStyle(ControlStyles.FixedWidth, true);
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
      return;
    }

    protected override bool ScaleChildren {
      get {
        return false;
      }
    }
  }
}
