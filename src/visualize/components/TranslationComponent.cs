/*
 * Models a sentence with per-language translations. The XML or string constructors fill content
 * and a map from language code to translation node, ToString writes the tag back, and the render
 * methods pick a translation from the host's language settings. The chosen translation either
 * replaces the sentence (autoshow) or becomes a tooltip string passed to trMouseOver around the
 * rendered sentence. Rendering appends to the shared res buffer from the base component, so the
 * order of appends and resets there matters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using DORDANOR.data;
using DORDANOR.data.course.items;
using DORDANOR.visualize.components.framework;
using DORDANOR.visualize.interfaces;
using System.Text.RegularExpressions;

namespace DORDANOR.visualize.components {
  public class TranslationComponent : ComplexComponent {
    public const string TAG = "text";

    /// <summary>
    /// When true the translation is shown instead of the sentence; when false it appears only as a
    /// mouse-over tooltip.
    /// </summary>
    public bool autoshow;
    /// <summary>
    /// Keyed by the code from Language.FromString; -1 holds a translation that has no lang
    /// attribute.
    /// </summary>
    public Dictionary<int, XmlNode> translations;

    public TranslationComponent()
      : base() {
      this.translations = new Dictionary<int, XmlNode>();
      this.elementId = string.Format("translation{0}", this.compId);
      this.tag = TAG;
    }

    public TranslationComponent(XmlNode node)
      : this() {
      if (node.Attributes != null) {
        var a = node.Attributes["autoshow"];
        if (a != null) {
          // Any value other than a case-insensitive "true" leaves autoshow false.
          autoshow = a.Value.ToLower().Equals("true");
        }
      }
      foreach (XmlNode n in node.ChildNodes) {
        switch (n.Name) {
          case "sentence":
            // Each sentence child overwrites content, so with several the last one wins.
            this.content = n.Clone();
            break;
          case "translation":
            int translationLanguage = -1;
            if (n.Attributes["lang"] != null) {
              string lang = n.Attributes["lang"].Value.Trim().ToLower();
              translationLanguage = Language.FromString(lang);
            }
            // Only the first translation per language is kept; a duplicate would otherwise make
            // Add throw.
            if (!translations.ContainsKey(translationLanguage)) {
              translations.Add(translationLanguage, n.Clone());
            }
            break;
        }
      }
    }

    public TranslationComponent(string content, string translation)
      : this(content, translation, -1) {

    }

    public TranslationComponent(string content, string translation, int lang)
      : this(content, translation, lang, null, -1) {

    }

    /// <summary>
    /// Parses each string as an XML fragment in one scratch XmlDocument and skips null or empty
    /// translations. When both translations are given their languages must differ, since Add throws
    /// on a duplicate key.
    /// </summary>
    public TranslationComponent(string content, string translation1, int lang1, string translation2, int lang2)
      : this() {
      XmlDocument doc = new XmlDocument();
      XmlDocumentFragment f = doc.CreateDocumentFragment();
      f.InnerXml = content;
      this.content = f;
      if (!string.IsNullOrEmpty(translation1)) {
        f = doc.CreateDocumentFragment();
        f.InnerXml = translation1;
        this.translations.Add(lang1, f);
      }
      if (!string.IsNullOrEmpty(translation2)) {
        f = doc.CreateDocumentFragment();
        f.InnerXml = translation2;
        this.translations.Add(lang2, f);
      }
    }

    /// <summary>
    /// With appendContent false only an empty tag is written. Otherwise each translation is
    /// emitted, with a lang attribute unless its key is -1, and an empty map still yields an empty
    /// translation element.
    /// </summary>
    public override string ToString(bool appendContent) {
      var res = new StringBuilder();
      if (appendContent == true) {
        res.AppendFormat("<{0}", tag);
        if (this.autoshow == true) {
          res.Append(" autoshow=`true`");
        }
        res.Append(">");
        if (content != null) {
          res.AppendFormat("<sentence>{0}</sentence>", content.InnerXml);
        } else {
          res.Append("<sentence/>");
        }
        if (translations.Count > 0) {
          foreach (var tr in translations) {
            if (tr.Key != -1) {
              res.AppendFormat("<translation lang=`{0}`>{1}</translation>", Language.ToString(tr.Key), tr.Value.InnerXml);
            } else {
              res.AppendFormat("<translation>{0}</translation>", tr.Value.InnerXml);
            }
          }
        } else {
          res.Append("<translation/>");
        }
        res.AppendFormat("</{0}>", tag);
      } else {
        res.AppendFormat("<{0}/>", tag);
      }
      // Backticks act as attribute quotes while building, so any backtick in the inner XML also
      // turns into a double quote.
      res.Replace("`", "\"");
      return res.ToString();
    }

    /// <summary>
    /// Removes each &lt;translation&gt; element embedded in the sentence markup, matched
    /// non-greedily pair by pair, and returns the remaining plain text. The stripped markup is
    /// written back into content, so the change stays on the component.
    /// </summary>
    public override string GetLectorText() {
      string innerXML = this.content.InnerXml;
      innerXML = Regex.Replace(innerXML, @"<translation>(.|\n)*?</translation>", string.Empty);
      this.content.InnerXml = innerXML;
      return content.InnerText;
    }

    /// <summary>
    /// Standard mode uses the UI language when it is translated. Otherwise, if the course names a
    /// different translation language, nothing is shown. SCORM mode uses LanguageOfTranslations.
    /// When no language is picked, translationNumber stays -1, so a translation stored without lang
    /// still shows; e.g. uiLang missing and languageTranslations -1 falls back to key -1.
    /// </summary>
    protected override void renderQuestion() {
      bool okTranslation = true;
      int translationNumber = -1;

      if (this.host.type == Visualizer.TYPE.STANDARD) {
        if (translations.ContainsKey(host.uiLang)) {
          translationNumber = host.uiLang;
        } else if (host.data.course.languageTranslations != -1 && host.data.course.languageTranslations != host.uiLang) {
          okTranslation = false;
        }
      } else if (this.host.type == Visualizer.TYPE.SCORM) {
        int lang = ((IVisualizerSco)this.host).LanguageOfTranslations;
        if (translations.ContainsKey(lang)) {
          translationNumber = lang;
        }
      }

      if (okTranslation && translations.ContainsKey(translationNumber)) {
        if (this.autoshow == false) {
          // The translation is rendered into res, read out as a string, and the buffer is emptied
          // before the span is built.
          host.renderComponents(translations[translationNumber], res);
          string str = res.ToString();
          // Angle brackets become braces and line breaks become spaces, so the markup fits on one
          // line inside the single-quoted script argument before escapeTooltipText runs.
          str = str.Replace('<', '{');
          str = str.Replace('>', '}');
          str = str.Replace("\n", " ");
          str = str.Replace("\r", " ");
          str = AnyComponent.escapeTooltipText(str);

          res.Length = 0;
          res.Append("<span class=`translation`");
          res.AppendFormat(" onmouseover=`trMouseOver('{0}', {1}, event)`", str, host.tmpl.width);
          res.Append(" onmouseout=`trMouseOut()` onmousemove=`trMouseMove(event)`>");
          host.renderComponents(content, res);
          res.Append("</span>");
        } else {
          res.Length = 0;
          res.Append("<span>");
          host.renderComponents(translations[translationNumber], res);
          res.Append("</span>");
        }
      } else {
        res.Append("<span>");
        host.renderComponents(content, res);
        res.Append("</span>");
      }
    }

    /// <summary>
    /// The answer view renders exactly like the question view.
    /// </summary>
    protected override void renderAnswer() {
      this.renderQuestion();
    }

    /// <summary>
    /// Edit mode shows only the sentence in a dashed box; translations are left out, and a
    /// double-click calls edDblClick with the element id.
    /// </summary>
    protected override void renderEdit() {
      res.AppendFormat("<table cellpadding=`2` cellspacing=`2` id=`{0}` contentEditable=`false`", elementId);
      res.AppendFormat(" ondblclick=`edDblClick('{0}');`", this.elementId);
      res.Append(" style=`display: inline; vertical-align: middle;`>");
      res.Append("<tr>");
      res.AppendFormat("<td id=`content` style=`");
      res.AppendFormat(" border: 1px dashed {0};`>", "#A0A0A0");
      this.host.renderComponents(content, res);
      res.Append("</td>");
      res.Append("</tr></table>");
    }

    public override bool isInteractive {
      get {
        return false;
      }
    }

    /// <summary>
    /// Checks the base component's text first, then each translation's plain text, and stops at the
    /// first match.
    /// </summary>
    public override bool FindText(string pattern, RegexOptions opts) {
      if (base.FindText(pattern, opts)) {
        return true;
      }
      foreach (var tr in translations) {
        if (Regex.IsMatch(tr.Value.InnerText, pattern, opts)) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Serializes the current state, empties its sentence element and lets reverseEngineerContent
    /// rebuild the sentence from srcNode. Translations and autoshow therefore come from the
    /// component, and the sentence comes from the edited source.
    /// </summary>
    public override XmlNode reverseEngineerTag(XmlNode srcNode, XmlNode destNode, AnyComponent.RevEngData data) {
      var docFragment = data.doc.CreateDocumentFragment();
      docFragment.InnerXml = ToString(true);
      XmlNode xmlAct = docFragment.FirstChild["sentence"];
      xmlAct.InnerXml = "";
      reverseEngineerContent(srcNode, xmlAct, data);
      return destNode.AppendChild(docFragment);
    }

    /// <summary>
    /// Always returns no messages; translation coverage is checked by checkTranslations.
    /// </summary>
    public override string[] checkDefinition(ItemBody item, List<string> usedMediaFiles) {
      List<string> messageList = new List<string>();
      return messageList.ToArray();
    }

    /// <summary>
    /// Adds one message per requested language whose translation is missing or only whitespace,
    /// filled with page number, tag and language name.
    /// </summary>
    public string[] checkTranslations(DORDANOR.data.course.items.ItemBody item, List<int> languages) {
      List<string> messages = new List<string>();
      foreach (int lang in languages) {
        if (!translations.ContainsKey(lang) || translations[lang].InnerXml.Trim() == string.Empty) {
          messages.Add(string.Format(data.Txt.get("validator.error.no-translation"), item.pageNum, this.tag, Language.ToString(lang)));
        }
      }
      return messages.ToArray();
    }

  }
}
