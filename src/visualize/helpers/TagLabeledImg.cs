/*
 * Renders an image as HTML wrapped in a relatively positioned inline div, with the markup of each
 * label following the img inside that div. Without labels it falls back entirely to the base
 * TagImg output. Float and margin declarations are lifted out of the image's style onto the
 * wrapper div, and the base spacing is added to each margin. Label font size starts at 12 and is
 * scaled first by the displayed-to-original image ratio, then by the resolution ratio.
 */
using DORDANOR.data;
using System.Text;

using DORDANOR.visualize.components.framework;
using DORDANOR.forms.components.labels;
using System.Text.RegularExpressions;

namespace DORDANOR.visualize.helpers {
  internal class TagLabeledImg : TagImg {
    private IComponentHost host;
    private LabelTagCollection labels;
    /// <summary>
    /// Original pixel size; both values must be positive for the size ratio to scale label fonts,
    /// otherwise the font stays at 12 before resolution scaling.
    /// </summary>
    public int origImgWidth;
    public int origImgHeight;
    public TagLabeledImg(string id, IComponentHost host, LabelTagCollection labels) :
      base(id, host.resolution) {
      this.host = host;
      this.labels = labels;
    }
    public override string ToString() {
      if (labels == null || labels.Count() == 0) return base.ToString();
      StringBuilder sb = new StringBuilder();
      int cwidth = width;
      int cheight = height;
      int labelFontSize = 12;
      if (origImgHeight > 0 && origImgWidth > 0) {
        // Averages the two axis ratios: width 400 of 800 and height 300 of 600 give (0.5 + 0.5) /
        // 2 = 0.5, so 12 becomes 6 after truncation.
        labelFontSize = (int)(labelFontSize *
          (((double)width / (double)origImgWidth + (double)height / (double)origImgHeight) / 2));
      }
      // Both dimensions use the width ratio of the current resolution. With getWidth 1024 and
      // scaleBase 800, a 400-pixel width becomes 400 × 1024 / 800 = 512 by integer division, while
      // font 6 becomes ceiling(7.68) = 8.
      if (scaleBase > 0) {
        cwidth = cwidth * Resolutions.getWidth(res) / scaleBase;
        cheight = cheight * Resolutions.getWidth(res) / scaleBase;
        labelFontSize = (int)System.Math.Ceiling((double)(labelFontSize * Resolutions.getWidth(res)) / (double)scaleBase);
      }
      string correctedStyle = style;
      // Each parse strips its match from correctedStyle, so declarations moved onto the div are
      // not repeated on the img.
      string floatStyle = parseFloatStyle(ref correctedStyle, "float:\\s*\\w+;");
      // A margin that is absent or can't be parsed counts as 0, so the div margin then equals
      // space alone and is written only if positive.
      int marginLeft = space + parseMarginSize(ref correctedStyle, "margin-left:\\s*(\\d+)\\s*px;");
      int marginRight = space + parseMarginSize(ref correctedStyle, "margin-right:\\s*(\\d+)\\s*px;");
      int marginTop = space + parseMarginSize(ref correctedStyle, "margin-top:\\s*(\\d+)\\s*px;");
      int marginBottom = space + parseMarginSize(ref correctedStyle, "margin-bottom:\\s*(\\d+)\\s*px;");
      sb.AppendFormat("<div id=`{0}` style=`position: relative; display: inline; {1}", id, floatStyle);
      if (cwidth > 0 && cheight > 0) sb.AppendFormat(" width:{0}px; height:{1}px;", cwidth, cheight);
      if (marginLeft > 0) sb.AppendFormat(" margin-left:{0}px;", marginLeft);
      if (marginRight > 0) sb.AppendFormat(" margin-right:{0}px;", marginRight);
      if (marginTop > 0) sb.AppendFormat(" margin-top:{0}px;", marginTop);
      if (marginBottom > 0) sb.AppendFormat(" margin-bottom:{0}px;", marginBottom);
      sb.Append("`>");
      sb.Append("<img");
      if (cwidth > 0 && cheight > 0) sb.AppendFormat(" width=`{0}` height=`{1}`", cwidth, cheight);
      sb.AppendFormat(" src=`{0}` border=`{1}`", src, border ? "1" : "0");
      if (class2 != null) sb.AppendFormat(" class=`{0}`", class2);
      if (correctedStyle != string.Empty) sb.AppendFormat(" style=`{0}`", correctedStyle);
      if (ondblclick != null) sb.AppendFormat(" ondblclick=`{0}`", ondblclick);
      if (onclick != null) sb.AppendFormat(" onclick=`{0}`", onclick);
      if (alt != null) sb.AppendFormat(" alt=`{0}`", alt);
      if (title != null) sb.AppendFormat(" title=`{0}`", title);
      sb.AppendFormat("/>");
      // Every label's FontSize is overwritten before it renders, so a size set elsewhere does not
      // survive this call.
      foreach (TagLabel label in labels) {
        label.FontSize = labelFontSize;
        sb.AppendLine(label.ToString(host));
      }
      sb.Append("</div>");
      return sb.ToString().Replace('`', '"');
    }

    /// <summary>
    /// Reads the px number from group 1 and removes the whole matched declaration only when it
    /// parses; for example 'margin-left: 5px; color:red' yields 5 and leaves 'color:red'.
    /// </summary>
    private int parseMarginSize(ref string style, string pattern) {
      if (string.IsNullOrEmpty(style)) return 0;
      int margin = 0;
      Match match = System.Text.RegularExpressions.Regex.Match(style, pattern);
      if (match.Success && int.TryParse(match.Groups[1].Value, out margin)) {
        style = style.Replace(match.Groups[0].Value, string.Empty).Trim();
      }
      return margin;
    }

    /// <summary>
    /// Returns the whole matched declaration, such as 'float: left;', to be written as-is into the
    /// div style, and removes it from the img style; with no match it returns an empty string and
    /// leaves the style unchanged.
    /// </summary>
    private string parseFloatStyle(ref string style, string pattern) {
      if (string.IsNullOrEmpty(style)) return string.Empty;
      Match match = Regex.Match(style, pattern);
      if (match.Success) {
        string floatStyle = match.Groups[0].Value;
        if (style.Contains(floatStyle)) {
          style = style.Replace(floatStyle, string.Empty).Trim();
          return floatStyle;
        }
      }
      return string.Empty;
    }
  }
}
