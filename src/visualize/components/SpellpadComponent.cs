/*
 * Implements a fill-in-the-blank spelling field that is read from an XML element, written back as
 * XML, rendered as HTML in question, answer, example and edit modes, and graded. The XML
 * constructor fills the public fields and ToString writes them back. renderInit computes realWidth
 * and normalizes the stored answer, and renderQuestion and renderEdit use realWidth as the input
 * size. retrieveAnswer pulls the typed text from the browser document into answer. checkAnswer
 * scores that answer against every correct variant after quote and whitespace normalization.
 */
using System;
using System.Net;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using mshtml;

using DORDANOR.visualize.components.framework;
using DORDANOR.visualize.helpers;
using DORDANOR.data;
using DORDANOR.data.course.items;

namespace DORDANOR.visualize.components
{
  public class SpellpadComponent : AnyComponent
  {
    /// <summary>
    /// Zero means no explicit width; ToString writes the width attribute only when the value
    /// differs from this.
    /// </summary>
    public const int DEF_WIDTH = 0;
    public const string TAG = "spellpad";

    /// <summary>
    /// Split from the correct attribute on '|'. It stays null when the attribute is absent, and
    /// checkDefinition reports null or empty as an error.
    /// </summary>
    public string[] correct;    // correct answer(s)
    public string defValue;     // default (initial) input value
    public int width;           // width of the answerbox in chars
    public bool matchCase;      // if true then the answer will be matched case sensivity
    /// <summary>
    /// -1 means no override; renderQuestion then uses the course's languageTaught for the character
    /// pad.
    /// </summary>
    public int charPad;         // language of character pad

    // [private]
    protected int realWidth;
    
    public SpellpadComponent()
    {
      // addSetInteractionCall builds the same "spell"+compId string on its own, so the two formats
      // must stay identical.
      elementId = string.Format("spell{0}", compId);
      tag = TAG;
      correct = null;
      defValue = null;
      width = DEF_WIDTH;
      matchCase = false;
      charPad = -1;
    }

    /// <summary>
    /// Every attribute is optional, and a missing one keeps the default from the parameterless
    /// constructor. width is parsed with ToInt16, so a value outside the Int16 range throws.
    /// </summary>
    public SpellpadComponent(XmlNode node)
      : this()
    {
      if (node.Attributes != null)
      {
        XmlAttribute attr;

        attr = node.Attributes["correct"];
        if (attr != null)
        {
          // Empty entries are kept, so "a||b" yields three answers, one of them "".
          correct = attr.Value.Split(new char[] { '|' });
        }
        attr = node.Attributes["width"];
        if (attr != null)
        {
          width = XmlConvert.ToInt16(attr.Value);
        }
        attr = node.Attributes["matchcase"];
        if (attr != null)
        {
          matchCase = XmlConvert.ToBoolean(attr.Value);
        }
        attr = node.Attributes["example"];
        if (attr != null)
        {
          example = XmlConvert.ToBoolean(attr.Value);
        }
        attr = node.Attributes["charpad"];
        if (attr != null)
        {
          charPad = Language.FromString(attr.Value);
        }
      }
      // InnerText is never null here, so an element without text gives an empty defValue, which
      // ToString writes as a self-closing element.
      defValue = node.InnerText;
    }

    public override string ToString()
    {
      StringBuilder res = new StringBuilder();
      // Attributes are built with backtick delimiters, and any literal backtick in a value is
      // first encoded as &#96;. For correct {"it's"}, Escape gives it&apos;s.
      res.AppendFormat("<{0}", tag);
      if (correct != null){
       res.AppendFormat(" correct=`{0}`", System.Security.SecurityElement.Escape(string.Join("|", correct)).Replace("`", "&#96;"));
      }
      if (width != DEF_WIDTH)
      {
        res.AppendFormat(" width=`{0}`", width);
      }
      if (matchCase)
      {
        res.Append(" matchcase=`true`");
      }
      if (example)
      {
        res.Append(" example=`true`");
      }
      if (charPad!=-1){
        res.AppendFormat(" charpad=`{0}`",Language.ToString(charPad));
      }
      if (defValue != null && defValue.Length > 0)
      {
        res.AppendFormat(">{0}</{1}>", System.Security.SecurityElement.Escape(defValue).Replace("`", "&#96;"), tag);
      }
      else
      {
        res.Append("/>");
      }
      // Only the delimiters are left as backticks at this point, so this swap turns them into
      // double quotes without touching value text.
      res.Replace("`","\"");
      return res.ToString();
    }

    /// <summary>
    /// A single answer is returned bare. Several are joined with '|' in brackets, so
    /// {"colour","color"} gives "[colour|color]". Reads correct[0], so at least one answer is
    /// expected.
    /// </summary>
    public override string GetLectorText()
    {
      string res=string.Empty;
      if (correct.Length > 1) {
        res ="[";
        for (int i = 0; i < correct.Length; i++) {
          res+=correct[i];
          if (i < correct.Length - 1) {
            res +='|';
          }
        }
        res +="]";
      }
      else {
        res=correct[0];
      }
      return res;
    }
    
    /// <summary>
    /// Normalizing here means later display and grading see straight quotes instead of typographic
    /// ones.
    /// </summary>
    protected override void renderInit()
    {
      computeWidth();
      
      // convert fancy quotes to simple ones
      answer.String=convertSpecialChars(answer.String);
    }

    protected override void renderQuestion()
    {
      // The prefilled value is defValue unless the page is in QUESTION mode and a non-empty answer
      // is already stored.
      string value = defValue;
      if (host.mode == Visualizer.MODE.QUESTION
          && answer.String.Length > 0)
      {
        value = answer.String;
      }

      // insert text field and character pad      
      
      res.Append("<span class=`spFrameQuestion`>");
      res.AppendFormat("<input type=`text` size=`{0}` value=`{1}` id=`{2}`",
            realWidth, htmlEncode(value), elementId);
      // spStore is called on every select, click, key release and change, so the stored value
      // follows the input as it is typed.
      res.Append(" onselect=`spStore(this);` onclick=`spStore(this);` onkeyup=`spStore(this);` onchange=`spStore(this);`");
      res.AppendFormat(" class=`spInputQuestion`/>");
      res.Append("</span>");
      
      int lang = host.data.course.languageTaught;
      if (charPad != -1) {
        lang = charPad;
      }
      
      // A null map means no character pad is rendered at all.
      string map = getMapFile(lang);
      if (map != null)
      {

        res.Append("<span class=`spFrameCharPad`");
        res.AppendFormat(" onclick=`spCharClick('{0}',", Language.ToString(lang));
        res.AppendFormat(" '{0}',", map);
        res.AppendFormat(" '{0}', event)`>", elementId);
        res.AppendFormat("<img src=`{0}` align=`absmiddle` hspace=`2`/>",
                         host.data.storage.getTempFileRelative("gadgets/kbrd/misc_kbrd.gif"));
        res.Append("</span>");
        
        // The clickable area map for this language is added to the page footer and not placed
        // inline.
        host.addFooterHtml(CharPad.GetAreaMap(lang));      
      
      }

      
    
      // set focus on myself

      if (host.mode == Visualizer.MODE.QUESTION
          && host.focusElementId == null && !example)
      {
        // Only the first eligible field takes focus, because later ones see focusElementId already
        // set; example fields are skipped.
        host.focusElementId = elementId;
      }

      // for SCORM

      if (host.type == Visualizer.TYPE.SCORM)
      {
        addSetInteractionCall();
      }
    }

    protected override void renderAnswer()
    {
      if (isAnswerCorrect())
      {
        renderAnswerGood();
      }
      else
      {
        renderAnswerWrong();
      }
    }
    
    protected void renderAnswerGood()
    {
      // The "2" class variants mark fields with alternative answers that carry a tooltip.
      res.AppendFormat("<span class=`{0}`",
                       (correct.Length > 1) ? "spFrameGood2" : "spFrameGood");
      // show other possbile correct answers in tooltip
      if (correct.Length > 1)
      {

        // extract the whole list except first correct answer
        // -----
        string[] other = new string[correct.Length];
        // Collects the answers that differ from the given one, ignoring case. Slots left unused
        // stay null, and string.Join writes them as empty strings.
        int indx = 0;
        for (int i = 0; i < correct.Length; i++)
        {
          if (!correct[i].Equals(answer.String, StringComparison.OrdinalIgnoreCase))
          {
            other[indx++] = correct[i];
          }
        }
        string tooltip = getListOfCorrectAnswers(other);
        // -----

        res.AppendFormat(" onmouseover=`spMouseOver('{0}', event)`", escapeTooltipText(tooltip));
        res.Append(" onmouseout=`spMouseOut()` onmousemove=`spMouseMove(event)`");
      }
      res.AppendFormat(">{0}</span>", htmlEncode(answer.String));
    }
    
    protected void renderAnswerWrong()
    {
      // handle empty inputs
      
      string ans = answer.String.Length != 0 ?
                   htmlEncode(answer.String) :
                   Txt.get("component.info.no-answer", host.data.course.languageSource);
      

      // A wrong answer renders as "[given | correct]", for example "[colr | color]". Empty input
      // shows the localized no-answer text instead.
      res.AppendFormat("[<span class=`spFrameWrong`>{0}</span> | ", ans);

      res.AppendFormat("<span class=`{0}`",
                       correct.Length > 1 ? "spFrameCorrect2" : "spFrameCorrect");
      // show other possbile correct answers as tooltip
      if (correct.Length > 1)
      {

        // extract the whole list except first correct answer
        // -----
        string[] other = new string[correct.Length];
        int indx = 0;
        // Starts at 1 because correct[0] is shown in the span itself, so the tooltip lists only
        // the rest.
        for (int i = 1; i < correct.Length; i++)
        {
          other[indx++] = correct[i];
        }
        string str = getListOfCorrectAnswers(other);
        // -----

        res.AppendFormat(" onmouseover=`spMouseOver('{0}', event)`", escapeTooltipText(str));
        res.Append(" onmouseout=`spMouseOut()` onmousemove=`spMouseMove(event)`");
      }
      res.AppendFormat(">{0}</span>]", correct[0]);
    }
    
    /// <summary>
    /// Shows any defValue struck through, followed by correct[0] in italics. Returns true after
    /// writing the markup.
    /// </summary>
    protected override bool renderExample()
    {
      res.AppendFormat("<span class=`{0}`",
                       (correct.Length > 1) ? "spFrameGood2" : "spFrameGood");
      // show other possbile correct answers as tooltip
      if (correct.Length > 1)
      {

        // extract the whole list except first correct answer
        // -----
        string[] other = new string[correct.Length];
        int indx = 0;
        for (int i = 0; i < correct.Length; i++)
        {
          if (!correct[i].Equals(answer.String,
                StringComparison.OrdinalIgnoreCase))
          {
            other[indx++] = correct[i];
          }
        }
        string tooltip = getListOfCorrectAnswers(other);
        // -----

        res.AppendFormat(" onmouseover=`spMouseOver('{0}', event)`",
                         escapeTooltipText(tooltip));
        res.Append(" onmouseout=`spMouseOut()` onmousemove=`spMouseMove(event)`");
      }
      res.Append(">");
      if (defValue != null && defValue.Length > 0)
      {
        res.AppendFormat("<span style=`text-decoration: line-through;`" +
                         ">{0}</span> ", defValue);
      }
      res.AppendFormat("<i>{0}</i></span>", correct[0]);
      return true;
    }
    
    /// <summary>
    /// A read-only input showing defValue; a double-click passes the element id to edDblClick.
    /// </summary>
    protected override void renderEdit()
    {
      res.AppendFormat("<input type=`text` size=`{0}` value=`{1}` id=`{2}` class=`spInputEdit`",
            realWidth, defValue, elementId);
      res.AppendFormat(" ondblclick=`edDblClick('{0}');`", elementId);
      res.Append(" readonly=`true` contentEditable=`false`/>");
    }

    /// <summary>
    /// Null passes through unchanged. Backticks are encoded so that they cannot be read as the
    /// backtick attribute delimiters used in the generated markup.
    /// </summary>
    private static string htmlEncode(string text)
    {
      if (text == null)
      {
        return null;
      }
      return WebUtility.HtmlEncode(text).Replace("`", "&#96;");
    }

    /// <summary>
    /// Builds a localized heading followed by the entries separated by {br/} tokens, then runs the
    /// whole string through escapeString.
    /// </summary>
    private string getListOfCorrectAnswers(string[] list)
    {
      StringBuilder res = new StringBuilder();
      res.Append("{small}{b}");
      res.Append(Txt.get("component.info.correct-list", host.data.course.languageSource));
      res.Append("{/b}{/small}{br/}");
      res.Append(string.Join("{br/}", list));
      return escapeString(res.ToString());
    }
    
    private void addSetInteractionCall()
    {
      string cor = string.Join("|", correct);
      // Passes the correct answers joined by '|' to setInteraction when the page loads.
      host.addOnLoadCall(string.Format("setInteraction(`spell{0}`,`{1}`)", compId, cor));
    }
        
    /// <summary>
    /// For language 0 a map is requested only when isEnglishNeeded is true; every other language
    /// asks CharPad directly. A found file name is converted to a temp-relative path.
    /// </summary>
    private string getMapFile(int lang)
    {
      string mapfile=null;
      
      if (lang==0) {
        if (isEnglishNeeded()) {
          mapfile = CharPad.GetMapFileName(lang);
        }
      } else {
        mapfile = CharPad.GetMapFileName(lang);
      }
      
      if (mapfile==null) {
        return null;
      }
      else {
        return host.data.storage.getTempFileRelative(mapfile);
      }
    }
    
    /// <summary>
    /// True when any correct answer contains a character from Language.EnglishSpecialChars; a null
    /// correct array gives false.
    /// </summary>
    private bool isEnglishNeeded()
    {
      bool foreign=false;
      
      // hack: check if any '*correct' answer contains non-english symbols
      if (correct!=null) {
        foreach(string s in correct) {
          if (s.IndexOfAny(Language.EnglishSpecialChars)>=0) {
            foreign=true;
            break;
          }
        }
      }
      return foreign;
    }
    
    /// <summary>
    /// Trims the text and collapses runs of two or more whitespace characters, so "  la   casa "
    /// becomes "la casa". A null input string leaves the previous answer unchanged.
    /// </summary>
    public override ComponentAnswer retrieveAnswer(IHTMLDocument3 doc)
    {
      string str = getInputElementString(doc, elementId);
      if (str != null)
      {
        // remove trailing/leading spaces
        // remove duplicated spaces
        string rule = @"[\s]{2,}";
        answer.String = Regex.Replace(str.Trim(), rule, " ");
      }
      return answer;
    }

    public override void setAnswerFirstCorrect()
    {
      answer.String = correct[0];
    }

    /// <summary>
    /// Scores 100, 50 or 0, and the first matching variant in order decides. With matchCase on and
    /// correct {"Paris"}, "Paris" scores 100, "paris" scores 50 and "Rome" scores 0. Correct
    /// variants are trimmed but the answer is not.
    /// </summary>
    public override byte checkAnswer()
    {
      if (example)
      {
        return 100;
      }

      // convert fancy quotes to simple ones
      string answ = convertSpecialChars(answer.String);
      
      // ToLower uses the current culture, so case folding depends on the machine's locale.
      string ansl= answ.ToLower();
      if (correct == null || correct.Length == 0)
      {
        return 100; // no correct answer, anything's correct
      }
      foreach (string c in correct)
      {
        //convert fancy quote to simple ones
        string c2 = convertSpecialChars(c.Trim());
        
        if (matchCase)
        {
          if (answ.Equals(c2))
          {
            return 100;
          }
          else if (ansl.Equals(c2.ToLower()))
          {
            return 50;
          }
        }
        else
        {
          if (ansl.Equals(c2.ToLower()))
          {
            return 100;
          }
        }
      }
      return 0;
    }
    
    /// <summary>
    /// Maps the listed apostrophe-like code points to ' and the quote-like ones to ", turns
    /// &amp;quot; into ", and collapses every whitespace run to one space. "don’t  go" becomes
    /// "don't go". Leading and trailing spaces are not trimmed.
    /// </summary>
    protected string convertSpecialChars(string str) 
    {
      if (str==null) {
        return null;
      }
      
      // convert fancy quotes to simple ones
      str=str.Replace(char.ConvertFromUtf32(0x0060),"'");
      str=str.Replace(char.ConvertFromUtf32(0x2018),"'");
      str=str.Replace(char.ConvertFromUtf32(0x2019),"'");
      str=str.Replace(char.ConvertFromUtf32(0x201A),"'");
      str=str.Replace(char.ConvertFromUtf32(0x201B),"'");
      str=str.Replace(char.ConvertFromUtf32(0x00B4),"'");
      str=str.Replace(char.ConvertFromUtf32(0x2032),"'");
      str=str.Replace(char.ConvertFromUtf32(0x201C),"\"");
      str=str.Replace(char.ConvertFromUtf32(0x201D),"\"");
      str=str.Replace(char.ConvertFromUtf32(0x201E),"\"");
      str=str.Replace(char.ConvertFromUtf32(0x2033),"\"");
      
      // convert html entities to proper values
      str=str.Replace("&quot;","\"");
      
      // convert whitespace runs to single spaces
      string rule = @"\s+";
      str = Regex.Replace(str, rule, " ");
      
      return str;
    }

    /// <summary>
    /// Reports a match when the pattern matches defValue or any correct variant.
    /// </summary>
    public override bool FindText(string pattern, RegexOptions opts)
    {
      // defValue is matched only when set, like correct.
      if (defValue != null && Regex.IsMatch(defValue, pattern, opts))
      {
        return true;
      }
      if (correct != null)
      {
        foreach (string cor in correct)
        {
          if (Regex.IsMatch(cor, pattern, opts))
          {
            return true;
          }
        }
      }
      return false;
    }

    public override string[] checkDefinition(ItemBody item, List<string> usedMediaFiles)
    {
      List<string> err = new List<string>();
      // A field with no correct answer is reported with its page number and element id.
      if (correct == null || correct.Length == 0)
      {
        err.Add(string.Format(Txt.get("validator.error.nooptions"),
          item.pageNum, elementId));
      }
      return err.ToArray();
    }

    /// <summary>
    /// Example: width 0, correct {"color","colour"} and defValue "" give max(0, 7, 8, 2) = 8, then
    /// 8*8/10 = 6.
    /// </summary>
    private void computeWidth()
    {
      realWidth = width;
      int val = 0;
      if (correct != null)
      {
        foreach (string c in correct)
        {
          if (c != null)
          {
            val = c.Length + 2; // length of text + offsets
            if (realWidth < val)
            {
              realWidth = val;
            }
          }
        }
      }
      if (defValue != null)
      {
        val = defValue.Length + 2; // length of text + offsets
        if (realWidth < val)
        {
          realWidth = val;
        }
      }
      // Scales the width to 80% using integer arithmetic, so the result is truncated.
      realWidth = realWidth * 8 / 10;
    }
  }
}
