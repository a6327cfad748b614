using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using DORDANOR.data.course.items;
using DORDANOR.data.registry;
using DORDANOR.visualize.helpers;
using mshtml;

namespace DORDANOR.visualize.components.framework
{
  /// <summary>
  /// Base for Radio and Select components
  /// </summary>
  public abstract class OptionsComponent : AnyComponent
  {
    /// <summary>
    /// Upper bound on drag items for derived components.
    /// </summary>
    public const short MAX_DRAGS = 30;

    public List<XmlNode> options;
    /// <summary>
    /// Zero-based indexes into options of the options marked correct.
    /// </summary>
    public List<short> correct;
    protected bool obsolete_correct;

    public bool shuffleAnswers;

    public abstract string ToString(bool appendOptions);

    public OptionsComponent()
      : base()
    {
      options = new List<XmlNode>();
      correct = new List<short>();
      // Null makes createSequenceOrder build a new order the first time it runs.
      answer.sequenceOrder = null;

      obsolete_correct = false;
      shuffleAnswers = Reg.options.defSchuffleLists;
    }

    public override void setAnswerFirstCorrect()
    {
      answer.List = correct;
    }

    /// <summary>
    /// Check if answer was correct.
    /// </summary>
    /// <returns>Points for this answer</returns>
    public override byte checkAnswer()
    {
      // A missing answer scores 0, before the example check, so examples without an answer also
      // score 0.
      if (answer == null)
        return 0;

      // no answer
      if (answer.List.Count == 0)
      {
        // An empty answer is right only when nothing is correct.
        if (correct.Count == 0)
          return 100;
        else
          return 0;
      }

      // example question
      if (example)
        return 100;

      // each answer is worth
      float pcnPerAnswer = (float)100 / correct.Count;
      float points = 0;

      // check answers
      foreach (short s in correct)
      {
        if (answer.List.IndexOf(s) >= 0) points += pcnPerAnswer;
      }

      // check for penality
      if (host.isExamEvalPenality)
      {
        foreach (short s in answer.List)
        {
          // Each chosen wrong option costs the same share as a correct one earns.
          if (correct.IndexOf(s) == -1) points -= pcnPerAnswer;
        }
      }

      // no negative points
      if (points < 0) points = 0;

      // Rounded up so floating error still gives 100 for a full match (3 × 33.333… may fall just
      // below 100).
      return (byte)Math.Ceiling(points);
    }

    protected RESULT getOptionResult(short optNum)
    {
      // A correct option reports GOOD whether or not it was chosen; WRONG means chosen but not
      // correct.
      if (correct.IndexOf(optNum) >= 0)
        return RESULT.GOOD;
      else if (answer.List.IndexOf(optNum) >= 0)
        return RESULT.WRONG;
      else
        return RESULT.UNUSED;
    }

    /// <summary>
    /// Removes all options and their values and fill structure on the base of
    /// lines in text box
    /// </summary>
    /// <param name="tb"></param>
    public void getOptionsFromTextBox(System.Windows.Forms.TextBox tb)
    {
      XmlDocument doc = new XmlDocument();
      doc.PreserveWhitespace = true;
      // Existing correct indexes are kept even if the new lines change the option count or order.
      options.Clear();
      XmlNode node;
      foreach (string s in tb.Lines)
      {
        if (s.Length > 0)
        {
          node = doc.CreateDocumentFragment();
          // Each line must be well-formed XML content or InnerXml throws XmlException.
          node.InnerXml = s;
          options.Add(node);
        }
      }
    }

    /// <summary>
    /// Create text box content on the base of options.
    /// </summary>
    /// <param name="tb"></param>
    public void fillTextBoxFromOptions(System.Windows.Forms.TextBox tb)
    {
      List<string> buffer = new List<string>();
      for (short i = 0; i < options.Count; i++)
      {
        string value = options[i].InnerXml;
        if (value.Length > 0) buffer.Add(options[i].InnerXml);
      }
      tb.Lines = buffer.ToArray();
    }

    /// <summary>
    /// Return array of strings (lines) from given text box skipping empty strings
    /// </summary>
    /// <param name="tb"></param>
    /// <returns></returns>
    public string[] getLinesFromTextBox(System.Windows.Forms.TextBox tb)
    {
      List<string> buffer = new List<string>();
      foreach (string s in tb.Lines)
      {
        if (s.Length > 0) buffer.Add(s);
      }
      return buffer.ToArray();
    }

    /// <summary>
    /// Check if options contain duplicates
    /// </summary>
    /// <returns>True when duplicates exists</returns>
    public bool hasOptionsDuplicates()
    {
      List<string> buffer = new List<string>();
      foreach (XmlNode n in options)
      {
        if (buffer.Contains(n.InnerXml))
          return true;

        buffer.Add(n.InnerXml);
      }
      return false;
    }

    /// <summary>
    /// Return array of strings (lines) from given text box skipping empty strings and duplicates
    /// </summary>
    /// <param name="tb"></param>
    /// <returns></returns>
    public string[] getUniqueLinesFromTextBox(System.Windows.Forms.TextBox tb)
    {
      List<string> buffer = new List<string>();
      foreach (string s in tb.Lines)
      {
        if (s.Length > 0 && !buffer.Contains(s)) buffer.Add(s);
      }
      return buffer.ToArray();
    }


    /// <summary>
    /// Copy unique lines from given textbox to itself
    /// </summary>
    /// <param name="tb"></param>
    public void setUniqueLinesInTextBox(System.Windows.Forms.TextBox tb)
    {
      tb.Lines = getUniqueLinesFromTextBox(tb);
    }
        
    protected void getOptionsFromNode(XmlNode node)
    {
      XmlNode child;
      XmlAttribute attr;
      short count = 0;
      for (short i = 0; i < node.ChildNodes.Count; i++)
      {
        child = node.ChildNodes[i];
        // Only option elements count, so count matches the option index also when text or comments
        // lie between them.
        if (child.NodeType != XmlNodeType.Element || child.Name != "option") continue;
        options.Add(child.Clone());

        if (child.Attributes != null)
        {
          attr = child.Attributes["correct"];
          // Case-insensitive, so "True" also marks an option correct.
          if (attr != null && attr.Value.ToLower().Equals("true")) correct.Add(count);
        }
        count++;
      }
    }

    /// <summary>
    /// Creates list of option indexes in random or natural order
    /// </summary>
    protected void createSequenceOrder()
    { createSequenceOrder(false, false); }

    protected void createSequenceOrder(bool leaveFirst, bool leaveLast)
    {
      short tmp;
      int random;
      int opCount = options.Count;

      if (answer == null)
        return;
      // An existing order of the right length is reused, so the shuffle stays the same across
      // re-renders of one answer.
      if (answer.sequenceOrder != null && answer.sequenceOrder.Length == opCount)
        return;

      answer.sequenceOrder = new short[opCount];

      // init
      for (short i = 0; i < opCount; i++)
        answer.sequenceOrder[i] = i;

      if (shuffleAnswers)
      {
        // Shuffling only in question and answer modes keeps edit and example views in source
        // order.
        if (host.mode == Visualizer.MODE.QUESTION || host.mode == Visualizer.MODE.ANSWER)
        {
          for (short i = 0; i < opCount; i++)
          {
            // Next is exclusive - not included
            random = ComponentFactoryGeneric.random.Next(opCount);
            // With leaveFirst, any swap touching index 0 is skipped so the first option stays in
            // place; the same applies to the last with leaveLast.
            if (leaveFirst && (i == 0 || random == 0)) continue;
            if (leaveLast && (i == (opCount - 1) || random == (opCount - 1))) continue;

            // swap
            tmp = answer.sequenceOrder[i];
            answer.sequenceOrder[i] = answer.sequenceOrder[random];
            answer.sequenceOrder[random] = tmp;
          }
        }
      }
    }

    /// <summary>
    /// Tries to match given word stem to one of component options
    /// </summary>
    /// <param name="pattern">Regular expression</param>
    /// <returns>True on success, false otherwise</returns>
    public override bool FindText(string pattern, RegexOptions opts)
    {
      foreach (XmlNode n in options)
      {
        if (Regex.IsMatch(n.InnerText, pattern, opts))
          return true;
      }
      return false;
    }

    public override string ToString()
    {
      return ToString(true);
    }

    public override XmlNode reverseEngineerTag(XmlNode srcNode, XmlNode destNode, RevEngData data)
    {
      XmlDocumentFragment tag = data.doc.CreateDocumentFragment();
      // Writes the component tag without options; the options are then rebuilt from the edited
      // HTML into its first child.
      tag.InnerXml = ToString(false);

      // enter options
      reverseEngineerOptions(srcNode, tag.FirstChild, data);

      return destNode.AppendChild(tag);
    }

    protected void reverseEngineerOptions(XmlNode srcNode, XmlNode destNode, RevEngData data)
    {
      XmlAttribute attr;
      XmlNode child = srcNode.FirstChild;
      if (child == null) return;

      do
      {
        attr = null;
        if (child.Attributes != null) attr = child.Attributes["id"];
        // Option cells carry ids "option<N>" in edit mode; Substring(6) removes the "option"
        // prefix to get N, the original index used to look up correct.
        if (attr != null && attr.Value.StartsWith("option"))
        {
          XmlNode node = data.doc.CreateElement("option");

          short num = short.Parse(attr.Value.Substring(6));
          if (correct.Contains(num))
          {
            attr = data.doc.CreateAttribute("correct");
            attr.Value = "true";
            node.Attributes.Append(attr);
          }

          reverseEngineerText(child, node, data);
          destNode.AppendChild(node);
        }
        else if (child.HasChildNodes)
        {
          // options container may have some intermediary nodes
          reverseEngineerOptions(child, destNode, data);
        }

        child = child.NextSibling;
      } while (child != null);

      return;
    }

    protected enum RESULT
    {
      WRONG, GOOD, UNUSED
    };
  }
}
