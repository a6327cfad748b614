/*
 * Holds a TeX formula taken from the inner text of a "tex" element and writes it back as that
 * element's text. Every view shows the HTML-encoded source in a "tex" span, and the edit view also
 * adds the element id and turns off editing. It is not interactive and always scores 100.
 * Validation reports a formula that is empty or only whitespace.
 */
using System;
using System.Net;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using mshtml;

using DORDANOR.visualize.components.framework;
using DORDANOR.data;
using DORDANOR.data.course.items;

namespace DORDANOR.visualize.components
{
  /// <summary>
  /// A formula written in TeX. There is no TeX typesetter here, so the page shows the formula's
  /// source as it is written.
  /// </summary>
  public class TexComponent : AnyComponent
  {
    public const string TAG = "tex";

    public string formula;

    public TexComponent()
    {
      elementId = string.Format("tex{0}", compId);
      tag = TAG;
      // The formula starts empty rather than null, so FindText and checkDefinition can use it
      // without a null check.
      formula = string.Empty;
    }

    public TexComponent(XmlNode node)
      : this()
    {
      formula = node.InnerText;
    }

    public override string ToString()
    {
      return string.Format("<{0}>{1}</{0}>", tag, escapeString(formula));
    }

    protected override void renderQuestion()
    {
      res.AppendFormat("<span class=`tex`>{0}</span>", htmlEncode(formula));
    }

    protected override void renderAnswer()
    {
      renderQuestion();
    }

    protected override void renderEdit()
    {
      // With contentEditable false, the span's text cannot be edited directly in the page.
      res.AppendFormat("<span class=`tex` id=`{0}` contentEditable=`false`>{1}</span>", elementId, htmlEncode(formula));
    }

    private static string htmlEncode(string text)
    {
      return WebUtility.HtmlEncode(text).Replace("`", "&#96;");
    }

    public override bool isInteractive
    {
      get { return false; }
    }

    public override ComponentAnswer retrieveAnswer(IHTMLDocument3 doc)
    {
      return null;
    }

    public override void setAnswerFirstCorrect()
    {
    }

    public override byte checkAnswer()
    {
      return 100;
    }

    public override bool FindText(string pattern, RegexOptions opts)
    {
      return Regex.IsMatch(formula, pattern, opts);
    }

    public override string[] checkDefinition(ItemBody item, List<string> usedMediaFiles)
    {
      List<string> err = new List<string>();
      // For example, a formula of "  " trims to length 0 and yields the no-content error with the
      // page number and element id.
      if (formula.Trim().Length == 0)
        err.Add(string.Format(Txt.get("validator.error.no-content"), item.pageNum, elementId));
      return err.ToArray();
    }
  }
}
