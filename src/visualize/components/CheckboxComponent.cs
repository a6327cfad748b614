using System;
using System.Xml;
using System.Text;
using mshtml;
using System.Collections.Generic;
using DORDANOR.visualize.helpers;
using DORDANOR.visualize.components.framework;
using DORDANOR.data.course.items;
using DORDANOR.data;

namespace DORDANOR.visualize.components
{
    /// <summary> Checkbox component that may handle multiple choices. </summary>
    public class CheckboxComponent : OptionsComponent
    {
        public const string TAG = "checkbox";

        /// <summary> Determines the alignment of answers. If set as <c>true</c>, the answers will be horizontally
        /// aligned in a single row. Otherwise the answers are aligned in a single column. </summary>
        public bool horizontal;

        /// <summary> When <c>true</c>, the component renders the options surrounded by a gray border. </summary>
        public bool border;

        /// <summary> If set to true the component will set its "display" to inline. </summary>
        public bool inline;

        public CheckboxComponent() : base()
        {
            // The id embeds compId so several checkbox components on one page get distinct element
            // ids.
            elementId = String.Format("chkbox{0}", compId);
            tag = TAG;
            horizontal = false;
            border = false;
            // Defaults to inline here, but the XML constructor turns it off when no "display"
            // attribute is given, so only code-built components start inline.
            inline = true;
        }

        public CheckboxComponent(XmlNode node) : this()
        {
            if (node.Attributes != null)
            {
                // Bordered visualization
                // -------------------------------------------------------------
                XmlAttribute attr = node.Attributes["border"];
                if (attr != null)
                {
                    // Any value other than "true" (case-insensitive) leaves the border off; no
                    // error is raised.
                    border = attr.Value.ToLower().Equals("true");
                }

                // Inline (self float)
                // -------------------------------------------------------------
                attr = node.Attributes["display"];
                if (attr != null)
                {
                    inline = attr.Value.ToLower().Equals("inline");
                }
                else
                {
                    // An absent "display" attribute means block layout, overriding the inline
                    // default from the parameterless constructor.
                    inline = false;
                }

                // Checkbox orientation
                // -------------------------------------------------------------
                attr = node.Attributes["orientation"];
                if (attr != null)
                {
                    horizontal = attr.Value.ToLower().Equals("horizontal");
                }

                // Example parsing
                // ------------------------------------------------------------
                attr = node.Attributes["example"];
                if (attr != null)
                {
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws
                    // FormatException on anything else, so a bad value aborts loading.
                    example = XmlConvert.ToBoolean(attr.Value);
                }

                // Option shuffling
                // ------------------------------------------------------------
                attr = node.Attributes["shuffle"];
                if (attr != null)
                {
                    shuffleAnswers = XmlConvert.ToBoolean(attr.Value);
                }
                else
                {
                    // Shuffling is on unless the XML explicitly says shuffle="false", which is why
                    // ToString only writes the attribute when it is off.
                    shuffleAnswers = true;          // checkbox alway shuffles by default
                }

                // Correct options (obsolete)
                // -------------------------------------------------------------
                attr = node.Attributes["correct"];
                if (attr != null)
                {
                    // Marks the definition as using the old comma list so checkDefinition can
                    // report it to the author.
                    obsolete_correct = true;
                    String[] op_array = attr.Value.Split(',');
                    for (int i = 0; i < op_array.Length; i++)
                    {
                        // The old attribute lists options 1-based; subtracting one stores 0-based
                        // indexes, e.g. "1,3" becomes 0 and 2. A value of 0 gives -1, and a
                        // non-numeric entry throws.
                        correct.Add((Int16)(XmlConvert.ToInt16(op_array[i]) - 1));
                    }
                }
            }

            // Load options
            getOptionsFromNode(node);
        }

        /// <summary>
        /// Backticks stand in for double quotes while building and are swapped at the end, so
        /// option XML containing a backtick would also be turned into a quote.
        /// </summary>
        public override string ToString(bool appendOptions)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("<{0}", tag);
            if (horizontal) sb.Append(" orientation=`horizontal`");
            if (border) sb.Append(" border=`true`");
            if (inline) sb.Append(" display=`inline`");
            if (example) sb.Append(" example=`true`");
            // Only values that differ from the parsing defaults are written, so a round trip
            // through the XML constructor restores the same state.
            if (!shuffleAnswers) sb.Append(" shuffle=`false`");

            // Options!!
            if (appendOptions)
            {
                sb.AppendLine(">");

                for (Int16 i = 0; i < options.Count; i++)
                {
                    sb.Append("<option");
                    // Correct options are written as per-option attributes, so the obsolete
                    // "correct" list is never written back.
                    if (correct.Contains(i)) sb.Append(" correct=`true`");
                    sb.AppendFormat(">{0}", options[i].InnerXml);
                    sb.AppendLine("</option>");
                }

                sb.AppendFormat("</{0}>", tag);
            }
            else
            {
                sb.AppendLine("/>");
            }
            sb.Replace("`", "\"");

            return sb.ToString();
        }

        /// <summary>
        /// With several correct options the text is "[a|b]"; with one it is the bare option text;
        /// with none it is empty.
        /// </summary>
        public override String GetLectorText()
        {
            String s = String.Empty;
            if (correct != null && correct.Count > 0)
            {
                if (correct.Count > 1)
                {
                    s = "[";
                    for (int i = 0; i < correct.Count; i++)
                    {
                        s += options[correct[i]].InnerText;
                        if (i < correct.Count - 1) s += '|';
                    }
                    s += "]";
                }
                else
                {
                    s = options[correct[0]].InnerText;
                }
            }
            return s;
        }

        protected override void renderInit()
        {

        }

        protected override void renderQuestion()
        {
            Int32 checkboxValue = 0;

            // Checkbox result value
            // -----------------------------------------------------------------
            if (host.mode == Visualizer.MODE.QUESTION)
            {
                foreach (Int16 i in answer.List)
                {
                    // The chosen options are packed into one integer bitmask, bit i for option i;
                    // e.g. options 0 and 2 give 1 | 4 = 5. Options at index 31 and above do not
                    // fit.
                    checkboxValue |= (1 << i);
                }
            }
            // This hidden input holds the bitmask that retrieveAnswer reads back; outside QUESTION
            // mode it is always 0.
            res.AppendFormat("<input id=`cb{0}` type=`hidden` value=`{1}`/>", compId, checkboxValue);
            res.AppendLine();

            // Render beginning of component
            // -----------------------------------------------------------------
            res.Append("<table cellpadding=`2` cellspacing=`2`");
            renderTableClassAndStyle();
            res.AppendLine(">");
            if (horizontal) res.Append("<tr>");

            // Perform shuffling of options
            // -----------------------------------------------------------------
            createSequenceOrder();

            // Render all options
            // -----------------------------------------------------------------
            Int32 opt;
            String name;
            for (Int16 i = 0; i < options.Count; i++)
            {
                // The actual answer index may be different from position (randomized)
                // -------------------------------------------------------------
                Int16 index = host.mode == Visualizer.MODE.QUESTION ?
                              answer.sequenceOrder[i] : i;
                // Ids and mask bits use the original option index, not the shuffled position, so
                // the stored answer stays independent of display order.
                opt = (1 << index); name = String.Format("cb{0}_{1}", compId, index);

                // Create begining of line
                // -------------------------------------------------------------
                if (!horizontal) res.Append("<tr>");

                // Begin first cell
                // -------------------------------------------------------------
                res.Append("<td>");

                // Image to mark click
                // -------------------------------------------------------------
                res.AppendFormat("<div class=`cbGadget` id=`{0}` style=`", name);
                res.AppendFormat("background-image: url('{0}');", host.data.storage.getTempFileRelative(
                                 "gadgets/checkbox.gif"));
                if ((checkboxValue & opt) > 0)
                {
                    // Shifts the sprite to the checked image; -38px is the offset also used for
                    // checked boxes in answer and example mode.
                    res.Append(" background-position: -38px;");
                }
                res.AppendFormat("` onclick=`cbClick('{0}');` onmouseover=`cbMouseOver('{0}');` " + 
                                 "onmouseout=`cbMouseOut('{0}');`></div>", name);
                res.Append("</td>");

                // Second cell with option text...
                // -------------------------------------------------------------
                res.Append("<td ");
                if (host.type == Visualizer.TYPE.SCORM)
                {
                    // The question-text cell gets an id only for SCORM output.
                    res.AppendFormat("id=`q{0}` ", name);
                }
                res.Append("class=`cbQuestion`>");

                // Text for checkbox option
                // -------------------------------------------------------------
                res.AppendFormat("<span onclick=`cbClick('{0}');` onmouseover=`cbMouseOver('{0}');` " +
                                 "onmouseout=`cbMouseOut('{0}');`>", name);
                // The span repeats the click handlers so clicking the option text toggles the box
                // like clicking the gadget.
                host.renderComponents(options[index], res);
                res.Append("</span>");
                res.Append("</td>");

                // End of line
                // -------------------------------------------------------------
                if (!horizontal) res.AppendLine("</tr>");
            }

            if (horizontal) res.Append("</tr>");
            res.AppendLine("</table>");

            // Add call for SCORM
            // -----------------------------------------------------------------
            if (host.type == Visualizer.TYPE.SCORM)
            {
                // SCORM output also registers the correct-answer mask, so setInteraction runs once
                // the page loads.
                addSetInteractionCall();
            }
        }

        /// <summary>
        /// Always uses sequenceOrder here, unlike renderQuestion which uses it only in QUESTION
        /// mode, so the order matches what the learner saw.
        /// </summary>
        protected override void renderAnswer()
        {
            String name, classType;

            // Render beginning of component
            // -----------------------------------------------------------------
            res.Append("<table cellpadding=`2` cellspacing=`2`");
            renderTableClassAndStyle();
            res.AppendLine(">");
            if (horizontal) res.Append("<tr>");

            // Perform shuffling of options
            // -----------------------------------------------------------------
            createSequenceOrder();

            // Render all options
            // -----------------------------------------------------------------
            for (Int16 i = 0; i < options.Count; i++)
            {
                // The actual answer index may be different from position (randomized)
                // -------------------------------------------------------------
                Int16 index = answer.sequenceOrder[i];

                // Determine the background color that should be used
                // -------------------------------------------------------------
                switch (getOptionResult(index))
                {
                    case RESULT.GOOD: classType = "cbGoodAnswer"; break;
                    case RESULT.WRONG: classType = "cbWrongAnswer"; break;
                    default: classType = "cbQuestion"; break;
                }

                // Div id and image offset position
                // -------------------------------------------------------------
                name = String.Format("rd{0}_{1}", compId, index);
                
                // Create begining of line
                // -------------------------------------------------------------
                if (!horizontal) res.Append("<tr>");
                
                // Begin first cell
                // -------------------------------------------------------------
                res.Append("<td>");

                // Image of gadget
                // -------------------------------------------------------------
                res.AppendFormat("<div class=`cbGadget` id=`{0}` style=`", name);
                res.AppendFormat("background-image: url('{0}');", host.data.storage.getTempFileRelative(
                                 "gadgets/checkbox.gif"));
                // Checked when the learner selected this option, independent of whether it was
                // correct; correctness shows through the text cell class.
                res.AppendFormat(" background-position: {0}px;`>", answer.List.IndexOf(index) >= 0 ? -38 : 0);
                res.Append("</div>");
                res.Append("</td>");

                // Second cell with option text...
                // -------------------------------------------------------------
                res.AppendFormat("<td class=`{0}`>", classType);

                // Text for checkbox option
                // -------------------------------------------------------------
                host.renderComponents(options[index], res);
                res.Append("</td>");

                // End of line
                // -------------------------------------------------------------
                if (!horizontal) res.AppendLine("</tr>");
            }

            if (horizontal) res.Append("</tr>");
            res.AppendLine("</table>");
        }

        /// <summary>
        /// Shows the options in definition order with only the correct ones checked and
        /// highlighted; it never shows wrong answers.
        /// </summary>
        protected override Boolean renderExample()
        {
            String classType;
            int offset = 0;

            // Render beginning of component
            // -----------------------------------------------------------------
            res.Append("<table cellpadding=`2` cellspacing=`2`");
            renderTableClassAndStyle();
            res.AppendLine(">");
            if (horizontal) res.Append("<tr>");

            // Render all options
            // -----------------------------------------------------------------
            for (Int16 i = 0; i < options.Count; i++)
            {
                // Choose classType to apply
                // -------------------------------------------------------------
                RESULT opresult = getOptionResult(i);
                if (opresult == RESULT.GOOD)
                {
                    classType = "cbGoodAnswer";
                    offset = -38;
                }
                else
                {
                    classType = "cbQuestion";
                    offset = 0;
                }

                // Create begining of line
                // -------------------------------------------------------------
                if (!horizontal) res.Append("<tr>");

                // Begin first cell
                // -------------------------------------------------------------
                res.Append("<td>");

                // Image to mark click
                // -------------------------------------------------------------
                res.Append("<div class=`cbGadget` style=`");
                res.AppendFormat("background-image: url('{0}');", host.data.storage.getTempFileRelative(
                                 "gadgets/checkbox.gif"));
                res.AppendFormat(" background-position: {0}px;`>", offset);
                res.Append("</div>");
                res.Append("</td>");

                // Second cell with option text...
                // -------------------------------------------------------------
                res.AppendFormat("<td class=`{0}`>", classType);

                // Text for checkbox option
                // -------------------------------------------------------------
                host.renderComponents(options[i], res);
                res.Append("</td>");

                // End of line
                // -------------------------------------------------------------
                if (!horizontal) res.AppendLine("</tr>");
            }

            if (horizontal) res.Append("</tr>");
            res.AppendLine("</table>");
            return true;
        }

        /// <summary>
        /// In edit mode the checkboxes are disabled and show the stored correct options;
        /// double-clicking the table hands elementId to edDblClick.
        /// </summary>
        protected override void renderEdit()
        {
            // Render component table
            // -----------------------------------------------------------------
            res.Append("<table cellpadding=`1` cellspacing=`3` contentEditable=`false`");
            res.AppendFormat(" id=`{0}` ondblclick=`edDblClick('{0}');`", elementId);
            renderTableClassAndStyle();
            res.AppendLine(">");
            if (horizontal) res.Append("<tr>");

            // Render all the options
            // -----------------------------------------------------------------
            for (Int16 i = 0; i < options.Count; i++)
            {
                // Checkbox name
                String name = String.Format("option{0}", i);

                // Create line...
                // -------------------------------------------------------------
                if (!horizontal) res.Append("<tr>");

                // First cell shows checkbox
                // -------------------------------------------------------------
                res.Append("<td>");
                res.Append("<input type=`checkbox` unselectable=`on` disabled=`disabled`");
                // The "option{i}" ids on the text cells below are not prefixed with compId, so
                // they repeat if several checkbox components are edited on one page.
                if (correct.Contains(i)) res.Append(" checked=`checked`");
                res.Append("></td>");

                // Second cell shows answer...
                res.AppendFormat("<td id=`{0}` class=`cbQuestion` style=`", name);
                res.AppendFormat(" border: 1px dashed {0};`>", "#A0A0A0");
                host.renderComponents(options[i], res);
                res.Append("</td>");

                // End of line
                // -------------------------------------------------------------
                if (!horizontal) res.AppendLine("</tr>");
            }

            if (horizontal) res.Append("</tr>");
            res.AppendLine("</table>");
        }

        /// <summary> Render style and class. </summary>
        private void renderTableClassAndStyle()
        {
            // Border
            res.AppendFormat(" class=`{0}`", (border) ? "cbBorder" : "cbNoBorder");

            // Margin depends on the width of the page template
            int margin = Resolutions.getWidth(host.resolution) / 50;
            String margins = String.Format("margin-left: {0}px;", margin);

            // Style
            res.AppendFormat(" style=`{0}`", (inline) ? "display: inline;" : margins);
        }

        /// <summary>
        /// Adds a setInteraction call to SCORM
        /// </summary>
        private void addSetInteractionCall()
        {
            // Builds the correct-answer mask the same way as the learner mask, bit i per option.
            // Since answers starts at 0 the unset branch changes nothing.
            Int32 answers = 0;
            for (Int16 i = 0; i < options.Count; i++)
            {
                // Set answer bit in answers variable!
                if (correct.Contains(i))
                {
                    answers |= (1 << i);
                }
                else   // Unset bit
                {
                    answers &= ~(1 << i);
                }
            }
            // Add a call for the setInteraction method of visualize.js
            host.addOnLoadCall(String.Format("setInteraction(`cb{0}`,`{1}`)", compId, answers));
        }

        /// <summary>
        /// Retrieval of multiple selected checboxes
        /// </summary>
        public override ComponentAnswer retrieveAnswer(IHTMLDocument3 doc)
        {
            // Returns -1 when the value is not available, in which case the previous answer is
            // kept unchanged.
            Int32 selected = getInputElementInt(doc, String.Format("cb{0}", compId));

            // For each checkbox
            if (selected != -1)
            {
                answer.List.Clear();
                // Only bits 0 to 30 are examined, so at most 31 options are read back; bit 31
                // would be the sign bit.
                for (Int16 i = 0; i < 31; i++)
                {
                    if ((selected & (1 << i)) > 0)  /* Checkbox i selected */
                    {
                        answer.List.Add(i);
                    }
                }
            }

            // Return
            return answer;
        }

        /// <summary>
        /// Determines if the certain item has the problem that makes it unable to render. If such
        /// problem exist, method returns a collection of error messages.
        /// </summary>
        /// <returns>Collection of error messages. IF there are no errors, returns empty collection.
        /// Never returns NULL.</returns>
        public override String[] checkDefinition(ItemBody item, List<string> usedMediaFiles)
        {
            // List of error messages...
            List<String> errors = new List<string>();

            // Check to see that at least one must be correct and..
            if (correct.Count == 0)
            {
                // Having no correct option is reported as an error, because a question with
                // nothing to tick cannot be scored.
                errors.Add(String.Format(Txt.get("validator.error.correctopts"),
                                         item.pageNum, elementId));
            }

            // The element must define at least one option
            if (options.Count == 0)
            {
                errors.Add(String.Format(Txt.get("validator.error.nooptions"),
                                         item.pageNum, elementId));
            }

            // Warn the user about obsolete definition of correct options...
            if (obsolete_correct)
            {
                errors.Add(String.Format(Txt.get("validator.error.obsolete-correct"),
                                         item.pageNum, elementId));
            }

            // Get all errors...
            return errors.ToArray();
        }
    }
}
