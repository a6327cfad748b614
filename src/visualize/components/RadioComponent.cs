/*
 * A single-choice component. Its options are kept as XML fragments together with the indexes of
 * the correct ones. They are read from an XML node or from strings, written back as a tag by
 * ToString, and rendered as HTML tables in question, answer, example and edit modes. All modes
 * share the inherited res buffer and renderTableClassAndStyle. In question mode the selected
 * original option index goes into a hidden input rd{compId}, which retrieveAnswer reads back.
 * answer.sequenceOrder, built by createSequenceOrder, decides the display order. checkDefinition
 * reports authoring errors, such as not having exactly one correct option.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using mshtml;
using DORDANOR.data;
using DORDANOR.data.course.items;
using DORDANOR.visualize.components.framework;
using DORDANOR.visualize.helpers;

namespace DORDANOR.visualize.components
{
    /// <summary>
    /// This component renders an radio button, which can be either vertically or horizontally aligned.
    /// Depending on the mode display can with or without a frame.
    /// In example mode the component is disabled and shows option(s) with correct answer(s)
    /// </summary>
    /// 
    /// <remarks>HTML compatible! Apart from the name expected by Full Html this is the original behavior
    /// of the Radio component. This component replaces theír output with a functionally similar HTML</remarks>
    public class RadioComponent : OptionsComponent
    {
        #region Constants

        /// <summary>
        /// Element name that ToString writes for the opening and closing tags.
        /// </summary>
        public const string TAG = "radio";

        #endregion Constants

        #region attributes

        /// <summary>
        /// When true, all options share one table row; otherwise each option gets its own row.
        /// </summary>
        public bool horizontal;
        /// <summary>
        /// Selects the cbBorder or cbNoBorder table class.
        /// </summary>
        public bool border;
        /// <summary>
        /// When true the table is displayed inline; otherwise it gets a left margin derived from
        /// the screen resolution.
        /// </summary>
        public bool inline;
        /// <summary>
        /// When false, no radio gadget is drawn, the option cell itself takes the clicks, and
        /// results are shown through content classes and icons.
        /// </summary>
        public bool showRadioButton;
        /// <summary>
        /// Only has an effect when showRadioButton is false; ToString writes it only in that case.
        /// </summary>
        public bool showAnswerIcon;

        //added as later additition, therefore it has it's own attribute
        public short additionalSpacing;

        #endregion attributes

        #region constructors

        public RadioComponent()
            : base()
        {
            // defaults / user overriden properties
            elementId = string.Format("radio{0}", compId);
            // These defaults hold for components built in code. The XML constructor then overrides
            // display and shuffle whenever those attributes are missing.
            tag = TAG;
            horizontal = false;
            border = false;
            inline = true;
            showRadioButton = true;
            showAnswerIcon = true;
            additionalSpacing = 0;
        }

        /// <summary>
        /// This property takes xml node of the component and sets appropriate properties (shuffle, example)
        /// and passes the node to create options in the
        /// base class.
        /// </summary>
        /// <param name="node">Node with component and its options</param>
        public RadioComponent(XmlNode node)
            : this()
        {
            // Attributes is null only for non-element nodes; in that case only the options are
            // read.
            if (node.Attributes != null)
            {
                XmlAttribute attr = node.Attributes["border"];
                // Only the text "true", in any letter case, turns the border on; any other value
                // turns it off.
                if (attr != null) border = (attr.Value.ToLower().Equals("true"));

                // A missing display attribute gives block layout here, unlike the constructor
                // default of true.
                attr = node.Attributes["display"];
                if (attr != null)
                    inline = (attr.Value.ToLower().Equals("inline"));
                else
                    inline = false;

                attr = node.Attributes["orientation"];
                if (attr != null) horizontal = (attr.Value.ToLower().Equals("horizontal"));

                attr = node.Attributes["example"];
                // XmlConvert.ToBoolean accepts true, false, 1 or 0, and throws FormatException for
                // anything else.
                if (attr != null) example = XmlConvert.ToBoolean(attr.Value);

                // A missing shuffle attribute means shuffling, overriding the registry default set
                // in the base constructor.
                attr = node.Attributes["shuffle"];
                if (attr != null)
                    shuffleAnswers = XmlConvert.ToBoolean(attr.Value);
                else
                    shuffleAnswers = true;

                attr = node.Attributes["show-button"];
                if (attr != null) showRadioButton = XmlConvert.ToBoolean(attr.Value);

                attr = node.Attributes["show-icon"];
                if (attr != null) showAnswerIcon = XmlConvert.ToBoolean(attr.Value);

                attr = node.Attributes["space"];
                // Throws when the value is not a number or is outside the short range.
                if (attr != null) additionalSpacing = XmlConvert.ToInt16(attr.Value);

                //very old
                attr = node.Attributes["correct"];
                // The old attribute holds one 1-based index, stored 0-based (for example "2"
                // becomes 1). An empty value only sets the flag, which checkDefinition later
                // reports. Options marked correct="true" are added to the same list as well.
                if (attr != null)
                {
                    obsolete_correct = true;
                    if (attr.Value != "") correct.Add((short)(XmlConvert.ToInt16(attr.Value) - 1));
                }
            }
                // Runs even without attributes. It clones each option element and numbers them
                // among option elements only, so that other child nodes do not shift the correct
                // indexes.
                getOptionsFromNode(node);
        }

        /// <summary>
        /// Each string is parsed as fragment content, so malformed markup throws XmlException.
        /// correct is a zero-based index and is not checked against the number of options.
        /// </summary>
        public RadioComponent(string[] options, short correct)
            : this()
        {
            XmlDocument doc = new XmlDocument();
            foreach (string s in options)
            {
                XmlDocumentFragment opNode = doc.CreateDocumentFragment();
                opNode.InnerXml = s;
                this.options.Add(opNode);
            }
            this.correct.Add(correct);
        }

        #endregion constructors

        /// <summary>
        /// Return XML tag from the properties
        /// </summary>
        /// <returns>String representation of the component</returns>
        public override string ToString(bool appendOptions)
        {
            // Attributes are written only when they differ from what the XML constructor assumes
            // for a missing attribute. That is why inline is written when true and shuffle only
            // when false.
            StringBuilder result = new StringBuilder();

            // opening
            result.AppendFormat("<{0}", tag);

            if (horizontal) result.Append(" orientation=`horizontal`");
            if (border) result.Append(" border=`true`");
            if (inline) result.Append(" display=`inline`");
            if (example) result.Append(" example=`true`");
            if (!shuffleAnswers) result.Append(" shuffle=`false`");
            if (additionalSpacing > 0) result.AppendFormat(" space=`{0}`",additionalSpacing);
            if (!showRadioButton)
            {
                result.Append(" show-button=`false`");
                if (!showAnswerIcon) result.Append(" show-icon=`false`");
            }

            // With appendOptions false the tag closes itself; reverseEngineerTag in the base class
            // then adds the option elements from the edited HTML.
            if (appendOptions)
            {
                result.AppendLine(">");

                // options
                for (short i = 0; i < options.Count; i++)
                {
                    result.Append("<option");
                    // Marks an option correct by its position i, matching the indexes stored in
                    // correct.
                    if (correct.Contains(i)) result.Append(" correct=`true`");
                    result.AppendFormat(">{0}", options[i].InnerXml);
                    result.AppendLine("</option>");
                }

                // closing tag
                result.AppendFormat("</{0}>", tag);
            }
            else
            {
                result.Append("/>");
            }

            // Backticks serve as quote placeholders throughout. The replacement also hits any
            // backticks inside option content.
            result.Replace("`", "\"");
            return result.ToString();
        }

        /// <summary>
        /// To satisfy normal behavior: RadioButton and CheckBox has same expected lector text: 
        /// </summary>
        /// <returns>One - or more - correct options text in a string</returns>
        public override string GetLectorText()
        {
            // One correct option gives its text, several give "[a|b]", and none gives an empty
            // string. An index outside options throws.
            string sReturn = string.Empty; ;
            if (correct != null && correct.Count > 0)
            {
                if (correct.Count == 1)
                {
                    sReturn = options[correct[0]].InnerText;
                }
                else
                {
                    sReturn = "[";
                    for (int i = 0; i < correct.Count; i++)
                    {
                        sReturn += options[correct[i]].InnerText;
                        if (i < correct.Count-1)
                        {
                            sReturn += '|';
                        }
                    }
                    sReturn += "]";
                }
            }
            return sReturn;
        }

        #region render

        protected override void renderQuestion()
        {
            //answer container
            short answerOpt = -1;
            // Only question mode restores a prior choice; the hidden value -1 means nothing is
            // selected.
            if (host.mode == Visualizer.MODE.QUESTION) answerOpt = answer.Short;
            res.AppendFormat("<input id=`rd{0}` type=`hidden` value=`{1}`/>", compId, answerOpt);
            res.AppendLine();

            // options container
            res.AppendFormat("<table cellpadding=`2` cellspacing=`{0}`", 2+additionalSpacing);
            renderTableClassAndStyle();
            res.AppendLine(">");

            if (horizontal)
                res.Append("<tr>");

            // An existing order of the right length is kept, so a shuffle stays stable when the
            // component is re-rendered.
            createSequenceOrder();
            for (short i = 0; i < options.Count; i++)
            {
                // Position i shows option sequenceOrder[i], but ids use the original index opNum.
                // The hidden input and the click handlers therefore always refer to original
                // option numbers, whatever the shuffle.
                short opNum =
                    host.mode == Visualizer.MODE.QUESTION ?
                    answer.sequenceOrder[i] : i;

                string id = string.Format("rd{0}_{1}", compId, opNum);
                string cid = string.Format("rdc{0}_{1}", compId, opNum);

                if (!horizontal)
                    res.Append("<tr>");

                // render radio button in it's own table cell
                if (showRadioButton)
                {
                    res.Append("<td>");
                    res.AppendFormat("<div class=`rdGadget` id=`{0}` style=`", id);
                    res.AppendFormat("background-image: url('{0}');", host.data.storage.getTempFileRelative("gadgets/radio.gif"));
                    // -36px shifts the radio.gif sprite to its selected look; the answer and
                    // example views use the same offset.
                    if (answerOpt == opNum) res.Append(" background-position: -36px;");
                    res.AppendFormat("` onclick=`rdClick('{0}');`", id);
                    res.AppendFormat(" onmouseover=`rdMouseOver('{0}');` onmouseout=`rdMouseOut('{0}');`></div>", id);
                    res.Append("</td>");
                }

                // render options in table cell
                res.AppendFormat("<td class=`{0}` ", (!showRadioButton && answerOpt == opNum)
                    ? "rdContentClick" :  "rdQuestion");
                // For SCORM the cell only gets id q plus the gadget id. Without gadgets the cell
                // gets its own rdc id and handlers, so the whole cell acts as the button.
                if (host.type == Visualizer.TYPE.SCORM)
                    res.AppendFormat("id=`q{0}` ", id);
                else if (!showRadioButton)
                    res.AppendFormat("id=`{0}` onmouseover=`rdContentMouseOver('{0}');` onclick=`rdContentClick('{0}');` onmouseout=`rdContentMouseOut('{0}');` ", cid);
                res.Append(">");
                // wrap option contents in "label" like element
                if (showRadioButton)
                {
                    res.AppendFormat("<span onclick=`rdClick('{0}');` ", id);
                    res.AppendFormat("onmouseover=`rdMouseOver('{0}')` onmouseout=`rdMouseOut('{0}');`>", id);
                }
                else
                {
                    res.Append("<span>");
                }
                host.renderComponents(options[opNum], res);
                res.Append("</span>");
                res.Append("</td>");

                if (!horizontal)
                    res.AppendLine("</tr>");
            }

            if (horizontal)
                res.Append("</tr>");

            res.AppendLine("</table>");

            // Registers an onload setInteraction call for SCORM pages.
            if (host.type == Visualizer.TYPE.SCORM)
            {
                addSetInteractionCall();
            }
        }

        /// <summary>
        /// Every correct option is shown as good even if it was not chosen; a chosen wrong option
        /// is shown as wrong, and the rest stay plain. Options appear in sequenceOrder in every
        /// mode.
        /// </summary>
        protected override void renderAnswer()
        {
            // container
            res.AppendFormat("<table cellpadding=`2` cellspacing=`{0}`", 2+additionalSpacing);
            renderTableClassAndStyle();
            res.AppendLine(">");

            if (horizontal)
                res.Append("<tr>");

            // answers
            string tClass;
            short j;

            createSequenceOrder();
            for (short i = 0; i < options.Count; i++)
            {
                j = answer.sequenceOrder[i];
                switch (getOptionResult(j))
                {
                    case RESULT.GOOD: tClass = showRadioButton?"cbGoodAnswer":"rdGoodContentAnswer"; break;
                    case RESULT.WRONG: tClass = showRadioButton ? "cbWrongAnswer" : "rdWrongContentAnswer"; break;
                    default: tClass = "rdQuestion"; break;
                }

                string id = string.Format("rd{0}_{1}", compId, j);

                if (!horizontal)
                    res.Append("<tr>");

                // render radio gadget - if configured
                if (showRadioButton)
                {
                    res.Append("<td>");
                    res.AppendFormat("<div class=`rdGadget` id=`{0}` style=`", id);
                    res.AppendFormat("background-image: url('{0}');", host.data.storage.getTempFileRelative("gadgets/radio.gif"));
                    // The gadget looks selected when option j is in the given answer, independent
                    // of whether it is correct.
                    res.AppendFormat(" background-position: {0}px;`>", answer.List.IndexOf(j) >= 0?-36:0);
                    res.Append("</div>");
                    res.Append("</td>");
                }

                // write option + icon in table cell
                res.AppendFormat("<td class=`{0}`>",tClass);
                // Show icon only when no radio buttons and answer is good
                if(!showRadioButton && showAnswerIcon)
                {
                    // Icons appear only when the gadget is hidden and icons are enabled; plain
                    // options get none.
                    if (tClass =="rdGoodContentAnswer")
                    {
                        res.AppendFormat("<img class=`rdAnswerIcon` src=`{0}`/>", host.data.storage.getTempFileRelative("gadgets/check_good24.png"));
                }
                    else if (tClass == "rdWrongContentAnswer")
                    {
                        res.AppendFormat("<img class=`rdAnswerIcon` src=`{0}`/>", host.data.storage.getTempFileRelative("gadgets/check_wrong24.png"));
                    }
                }
                host.renderComponents(options[j], res);
                res.Append("</td>");

                if (!horizontal)
                    res.AppendLine("</tr>");
            }

            if (horizontal)
                res.Append("</tr>");

            res.AppendLine("</table>");
        }

        /// <summary>
        /// Uses natural order and ignores the answer: correct options are highlighted and their
        /// gadgets shown selected. Always returns true.
        /// </summary>
        protected override bool renderExample()
        {
            // container
            res.AppendFormat("<table cellpadding=`2` cellspacing=`{0}`", 2+additionalSpacing);
            renderTableClassAndStyle();
            res.AppendLine(">");

            if (horizontal)
                res.Append("<tr>");

            // examples
            string tClass;
            int bgpos;
            for (short i = 0; i < options.Count; i++)
            {
                RESULT rs = getOptionResult(i);
                if (rs == RESULT.GOOD)
                {
                    tClass = showRadioButton?"cbGoodAnswer":"rdGoodContentAnswer"; bgpos = -36;
                }
                else {tClass = "rdQuestion"; bgpos = 0;}

                if (!horizontal)
                    res.Append("<tr>");
                if (showRadioButton)
                {
                    res.Append("<td>");
                    res.Append("<div class=`rdGadget` style=`");
                    res.AppendFormat("background-image: url('{0}');", host.data.storage.getTempFileRelative("gadgets/radio.gif"));
                    res.AppendFormat(" background-position: {0}px;`>", bgpos);
                    res.Append("</div>");
                    res.Append("</td>");
                }
                res.AppendFormat("<td class=`{0}`>", tClass);
                if (!showRadioButton && showAnswerIcon && tClass == "rdGoodContentAnswer")
                {
                    res.AppendFormat("<img class=`rdAnswerIcon` src=`{0}`/>", host.data.storage.getTempFileRelative("gadgets/check_good24.png"));
                }
                host.renderComponents(options[i], res);
                res.Append("</td>");

                if (!horizontal)
                    res.AppendLine("</tr>");
            }

            if (horizontal)
                res.Append("</tr>");

            res.AppendLine("</table>");
            return true;
        }

        /// <summary>
        /// Draws disabled radio inputs that are checked for correct options. Each option cell gets
        /// the id option{i}, which reverseEngineerOptions parses back into an index to restore the
        /// correct flags.
        /// </summary>
        protected override void renderEdit()
        {
            // container - removed margins
            res.Append("<table cellpadding=`1` cellspacing=`3` contentEditable=`false`");
            res.AppendFormat
                (" id=`{0}` ondblclick=`edDblClick('{0}');`", elementId);
            renderTableClassAndStyle();
            res.AppendLine(">");

            if (horizontal)
                res.Append("<tr>");

            for (short i = 0; i < options.Count; i++)
            {
                string opID = string.Format("option{0}", i);
                if (!horizontal)
                    res.Append("<tr>");

                // render radiobuttons if needed
                if (showRadioButton)
                {
                    res.Append("<td>");
                    res.AppendFormat(
                        "<input type=`radio` unselectable=`on` disabled=`disabled`", new object[0]);
                    if (correct.Contains(i))
                        res.Append(" checked=`checked`");
                    res.Append("></td>");
                }

                res.AppendFormat("<td id=`{0}` class=`rdQuestion` style=`", opID);
                // The dashed grey border marks each option as an editable area.
                res.AppendFormat(" border: 1px dashed {0};`>", "#A0A0A0");
                host.renderComponents(options[i], res);
                res.Append("</td>");

                if (!horizontal)
                    res.AppendLine("</tr>");
            }

            if (horizontal)
                res.Append("</tr>");

            res.AppendLine("</table>");
        }

        private void renderTableClassAndStyle()
        {
            res.AppendFormat(" class=`{0}`", border?"cbBorder":"cbNoBorder");

            // The margin is one fiftieth of the resolution width, for example 1000 px gives 20 px;
            // it is not used when inline is true.
            int screenMargin = (Resolutions.getWidth(host.resolution)) / 50;
            string inlineStyle = string.Format("margin-left: {0}px;", screenMargin);
            res.AppendFormat(" style=`{0}`", inline ? "display: inline;" : inlineStyle);
        }

        private void addSetInteractionCall()
        {
            // Despite its name, this holds the first correct option index, or 0 when none is
            // defined.
            int cnt = correct.Count > 0 ? correct[0] : 0;
            host.addOnLoadCall(
                string.Format("setInteraction(`rd{0}`,`{1}`)",
                compId, cnt));
        }

        #endregion render

        #region answer and validate

        public override ComponentAnswer retrieveAnswer(IHTMLDocument3 doc)
        {
            // -1 means no choice was read, so the previous answer is left as it was.
            int anInt = getInputElementInt(doc, string.Format("rd{0}", compId));
            if (anInt != -1) answer.Short = (short)anInt;
            return answer;
        }

        /// <summary>
        /// Collects one localized message, formatted with the page number and element id, per
        /// failed check. An empty array means the definition passed.
        /// </summary>
        public override string[] checkDefinition(ItemBody item, List<string> usedMediaFiles)
        {
            List<string> buffer = new List<string>();

            if (correct.Count != 1)
                buffer.Add(string.Format(Txt.get("validator.error.correctopts"), item.pageNum, elementId));

            if (options.Count == 0)
                buffer.Add(string.Format(Txt.get("validator.error.nooptions"), item.pageNum, elementId));

            if(obsolete_correct)
                buffer.Add(string.Format(Txt.get("validator.error.obsolete-correct"), item.pageNum, elementId));

            return buffer.ToArray();
        }

        #endregion answer and validate
    }
}
