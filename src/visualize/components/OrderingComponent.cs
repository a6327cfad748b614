/*
 * Turns an ordering exercise from course XML into HTML, collects the learner's arrangement and
 * scores it. The XML constructor reads the layout flags and options, then renderQuestion emits the
 * draggable items plus a hidden input named rl{compId}. retrieveAnswer parses that input's
 * comma-separated option indices into answer.List, and checkAnswer and renderAnswer compare that
 * list against the options' defined order, which is the correct one. When prefixPresent or
 * suffixPresent is set, the first or last option stays fixed: it gets no drag handlers and is
 * added back into the answer list by index.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using mshtml;
using DORDANOR.data;
using DORDANOR.data.course.items;
using DORDANOR.visualize;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.visualize.components {
    public class OrderingComponent : OptionsComponent {
        public const string TAG = "ordering-list";

        /// <summary>
        /// Selects the row-per-item layout in renderAnswer and renderEdit and the rlLoadVert script
        /// in renderQuestion; false means a single horizontal line.
        /// </summary>
        public bool vertical;
        /// <summary>
        /// When set, options[0] is a fixed prefix; suffixPresent does the same for the last option.
        /// </summary>
        public bool prefixPresent;
        public bool suffixPresent;

        public OrderingComponent()
            : base() {
            elementId = string.Format("ordering{0}", compId);
            tag = TAG;

            vertical = false;
            prefixPresent = false;
            suffixPresent = false;
        }

        /// <summary>
        /// Attribute values are lowercased before comparing, so "VERTICAL" or "True" also match;
        /// any other orientation value, or a missing attribute, keeps the horizontal, unfixed
        /// defaults.
        /// </summary>
        public OrderingComponent(XmlNode node)
            : this() {

            if (node.Attributes != null) {
                XmlAttribute a;

                a = node.Attributes["orientation"];
                if (a != null) {
                    vertical = a.Value.ToLower().Equals("vertical");
                }

                a = node.Attributes["prefix-present"];
                if (a != null) {
                    prefixPresent = a.Value.ToLower().Equals("true");
                }

                a = node.Attributes["suffix-present"];
                if (a != null) {
                    suffixPresent = a.Value.ToLower().Equals("true");
                }

            }

            getOptionsFromNode(node);

            // Set after the options are loaded and regardless of any XML attribute.
            shuffleAnswers = true;
        }

        /// <summary>
        /// Writes a flag only when it is true, so defaults come back as absent attributes and read
        /// back the same through the XML constructor. Example: vertical with no options requested
        /// gives &lt;ordering-list orientation="vertical"/&gt;.
        /// </summary>
        public override string ToString(bool appendOptions) {
            var sb = new StringBuilder();

            sb.AppendFormat("<{0}", tag);
            if (vertical) sb.Append(" orientation=`vertical`");
            if (prefixPresent) sb.Append(" prefix-present=`true`");
            if (suffixPresent) sb.Append(" suffix-present=`true`");

            if (appendOptions) {
                sb.AppendLine(">");
                for (Int16 i = 0; i < options.Count; i++) {
                    sb.AppendFormat("<option>{0}", options[i].InnerXml);
                    sb.AppendLine("</option>");
                }
                sb.AppendFormat("</{0}>", tag);
            } else {
                sb.Append("/>");
            }

            // Backticks stand in for double quotes while building, so the format strings need no
            // escaping.
            sb.Replace("`", "\"");

            return sb.ToString();
        }

        /// <summary>
        /// Joins each option's InnerText in defined order with a trailing space after every item,
        /// including the last. With no options it returns an empty string.
        /// </summary>
        public override string GetLectorText() {
            string text = string.Empty;

            for (int i = 0; i < options.Count; i++) {
                text += options[i].InnerText + ' ';
            }

            return text;
        }

        #region Rendering

        protected override void renderQuestion() {
            // The hidden input starts empty; it is the field retrieveAnswer later reads by the
            // same rl{compId} id.
            res.AppendFormat("<div id=`rl{0}_box` class=`reorderBox`>", compId);
            res.AppendLine();
            res.AppendFormat("<input id=`rl{0}` type=`hidden` value=``/>", compId);
            res.AppendLine();

            // Runs before the loop, so answer's sequence order exists by the time
            // getSequenceOrderString is called below.
            createSequenceOrder(prefixPresent, suffixPresent);

            string id;
            for (Int16 i = 0; i < options.Count; i++) {
                id = string.Format("rl{0}_{1}", compId, i);

                // handling prefixed or suffixed elements
                if ((prefixPresent && i == 0) || (suffixPresent && i == options.Count - 1)) {
                    // prefixed or suffixed elements
                    res.AppendFormat("<div id=`{0}` class=`reorderFix`>", id);
                } else {

                    // Each movable item gets the id rl{compId}_{i}, where i is its index in the
                    // defined order. In SELECT mode the mouse handlers are left out, so the items
                    // are not wired for dragging.
                    res.AppendFormat("<div id=`{0}` class=`reorderObj`", id);
                    if (host.mode != Visualizer.MODE.SELECT) {
                        res.Append(" onmouseover=`rlMouseOver(this);` onmouseout=`rlMouseOut(this);`");
                        res.Append(" onmousedown=`return rlMouseDown(this, event);`");
                        res.Append(" onmouseup=`rlMouseUp(true);`");
                        res.Append(" onselectstart=`return false;`"); // suppressing the "selection" functionality in IE
                    }
                    res.Append(">");
                }
                host.renderComponents(options[i], res);
                res.AppendLine("</div>");
            }

            res.Append("</div>");

            string value = answer.getSequenceOrderString();

            // A stored answer takes precedence over the fresh sequence order, so a revisited
            // question reloads the learner's last arrangement.
            if (answer.List.Count > 0) {
                value = answer.ToString();
            }

            // changing the elements on page load, setting their id and css class etc.
            if (vertical)
                host.addOnLoadCall(string.Format("rlLoadVert('rl{0}', '{1}');", compId, value));
            else
                host.addOnLoadCall(string.Format("rlLoadHoriz('rl{0}', '{1}');", compId, value));

            if (host.mode != Visualizer.MODE.SELECT) {
                host.addOnMouseMoveCall("rlMouseMove(event);");
                host.addOnMouseUpCall("rlMouseUp(false);");
            }

            if (host.type == Visualizer.TYPE.SCORM) {
                addSetInteractionCall();
            }
        }

        protected override void renderAnswer() {
            // A list shorter than the options means no full answer was retrieved. In that case the
            // sequence order is copied in, so answer.List[i] below stays in range for every i.
            if (answer.List.Count < options.Count) {
                answer.List.Clear();
                if (answer.sequenceOrder == null) {
                    createSequenceOrder(prefixPresent, suffixPresent);
                }
                foreach (var i in answer.sequenceOrder) {
                    answer.List.Add(i);
                }
            }

            // When the answer is wrong, each row or line shows the learner's item first and the
            // correct one second. Example: options A,B,C and answer.List [2,0,1] show C,A,B
            // against A,B,C.
            var isCorrect = isAnswerCorrect();

            if (vertical) {
                res.Append(" <table>");

                if (prefixPresent) {
                    // The fixed prefix is shown in both cells when wrong, so the two columns stay
                    // aligned with the rows below.
                    res.Append("<tr>"); 
                    // answer
                    if (!isCorrect)
                    {
                        res.Append("<td>");
                        host.renderComponents(options[0], res);
                        res.Append("</td>");
                    }

                    // item
                    res.Append("<td>");
                    host.renderComponents(options[0], res);
                    res.Append("</td>");

                    res.Append("</tr>");
                }

                for (Int16 i = 0; i < options.Count; i++) {
                    if (prefixPresent && i == 0)
                        continue;
                    if (suffixPresent && i == options.Count - 1)
                        continue;

                    res.Append("<tr>");

                    // answer
                    if (!isCorrect)
                    {
                        res.Append("<td class=`rlWrongAnswer`>");
                        // answer.List[i] is the option index the learner placed at position i,
                        // while options[i] is the item that belongs there.
                        host.renderComponents(options[answer.List[i]], res);
                        res.Append("</td>");
                    }

                    // item
                    res.Append("<td class=`rlGoodAnswer`>");
                    host.renderComponents(options[i], res);
                    res.Append("</td>");

                    res.Append("</tr>");
                }

                if (suffixPresent) {
                        res.Append("<tr>"); 
                    // answer
                    if (!isCorrect)
                    {
                        res.Append("<td>");
                        host.renderComponents(options[options.Count - 1], res);
                        res.Append("</td>");
                    }

                    // item
                    res.Append("<td>");
                    host.renderComponents(options[options.Count - 1], res);
                    res.Append("</td>");

                    res.Append("</tr>");
                }

                res.Append(" </table>");

            }
            else {

                if (!isCorrect)
                {
                    res.Append(" <div class=`rlAnswer`>");

                    // prefix
                    if (prefixPresent) {
                        host.renderComponents(options[0], res);
                    }

                    res.Append(" <span class=`rlWrongAnswer`>");
                    for (Int16 i = 0; i < options.Count; i++) {
                        if (prefixPresent && i == 0) continue;
                        if (suffixPresent && i == options.Count - 1) continue;

                        host.renderComponents(options[answer.List[i]], res);
                        res.Append(" ");
                    }
                    res.AppendLine("</span> ");

                    if (suffixPresent) {
                        host.renderComponents(options[options.Count - 1], res);
                    }
                    res.AppendLine("</div>");
                }

                res.Append(" <div class=`rlAnswer`>");
                if (prefixPresent) {
                    host.renderComponents(options[0], res);
                }

                res.Append(" <span class=`rlGoodAnswer`>");
                for (Int16 i = 0; i < options.Count; i++)
                {
                    if (prefixPresent && i == 0) continue;
                    if (suffixPresent && i == options.Count - 1) continue;

                    host.renderComponents(options[i], res);
                    res.Append(" ");
                }
                res.AppendLine("</span> ");

                if (suffixPresent) {
                    host.renderComponents(options[options.Count - 1], res);
                }
                res.AppendLine("</div>");
            }
        }

        protected override void renderEdit() {
            res.AppendFormat("<table cellpadding=`2` cellspacing=`2` id=`{0}`", elementId);
            res.AppendFormat(" ondblclick=`edDblClick('{0}');`", elementId);
            res.Append(" contentEditable=`false`>");
            res.AppendLine();

            if (!this.vertical) {
                res.Append("<tr>");
            }
            string id;
            for (Int16 i = 0; i < options.Count; i++) {
                id = string.Format("option{0}", i);

                if (this.vertical) {
                    res.Append("<tr>");
                }

                res.AppendFormat("<td id=`{0}` style=`", id);
                res.Append(" vertical-align: top;");
                // Fixed prefix and suffix cells get no dashed border or background, which sets
                // them apart from the movable items in the editor.
                if (!((prefixPresent && i == 0) || (suffixPresent && i == options.Count - 1))) {
                    res.AppendFormat(" background-color: {0};", "#F8F8F8");
                    res.AppendFormat(" border: 1px dashed {0};", "#A0A0A0");
                }
                res.Append("`>");

                host.renderComponents(options[i], res);

                res.Append("</td>").AppendLine();

                if (this.vertical) {
                    res.AppendLine("</tr>");
                }
            }

            if (!this.vertical) {
                res.Append("</tr>");
            }

            res.AppendLine("</table>").AppendLine();
        }

        /// <summary>
        /// Passes every option index in defined order; for three options the list is "0,1,2". It is
        /// only called for SCORM output.
        /// </summary>
        void addSetInteractionCall() {
            string[] localIds = new string[options.Count];
            for (int i = 0; i < options.Count; i++) {
                localIds[i] = i.ToString();
            }
            host.addOnLoadCall(string.Format("setInteraction(`rl{0}`,`{1}`)", compId, string.Join(",", localIds)));
        }
        #endregion

        #region Retrieve Answer
        /// <summary>
        /// If the input cannot be read, answer is returned unchanged. Tokens that do not parse as
        /// integers are skipped silently.
        /// </summary>
        public override DORDANOR.visualize.components.framework.ComponentAnswer retrieveAnswer(IHTMLDocument3 doc) {
            int i;
            string val = getInputElementString(doc, string.Format("rl{0}", compId));

            if (val != null) {
                answer.List.Clear();
                string[] values = val.Split(new char[] { ',' });

                foreach (var j in values) {
                    if (int.TryParse(j, out i)) {
                        answer.List.Add((Int16)i);
                    }
                }

                // The parsed values are taken as the movable items only, so the fixed indices are
                // put back. Example: four options with prefix and suffix and input "2,1" give
                // [0,2,1,3].
                if (prefixPresent) {
                    answer.List.Insert(0, 0);
                }

                if (suffixPresent) {
                    answer.List.Add((Int16)(options.Count - 1));
                }
            }

            return this.answer;
        }
        #endregion

        /// <summary>
        /// All-or-nothing: both sequences are turned into text of trimmed InnerXml joined by
        /// spaces, then compared. Options with identical content are therefore interchangeable.
        /// Example: options "a","b" and answer [1,0] give "b a" against "a b", so 0. An empty
        /// answer with options present also scores 0.
        /// </summary>
        public override byte checkAnswer() {
            var list = new List<string>();
            for (int i = 0; i < options.Count; i++) {
                list.Add(options[i].InnerXml.Trim());
            }
            var correct = string.Join(" ", list.ToArray());

            var list2 = new List<string>();
            for (int i = 0; i < answer.List.Count; i++) {
                list2.Add(list[answer.List[i]]);
            }
            var attempted = string.Join(" ", list2.ToArray());

            if (correct == attempted)
                return 100;
            return 0;
        }

        /// <summary>
        /// The only check reported is an empty option list; its message is formatted with the
        /// item's page number and this component's elementId.
        /// </summary>
        public override string[] checkDefinition(ItemBody item, List<string> usedMediaFiles) {
            List<string> sb = new List<string>();

            if (options.Count == 0) {
                sb.Add(string.Format(Txt.get("validator.error.nooptions"), item.pageNum, elementId));
            }

            return sb.ToArray();
        }
    }
}
