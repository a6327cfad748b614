/*
 * Models a drag-and-drop gap task: options are dragged into gaps written as [n] in a drop-text
 * fragment, where n (one or two digits) is the index of the option that belongs there. Settings
 * are read from a drag-drop XML node and written back by ToString. Three HTML views are rendered:
 * an interactive question, a solution view that marks wrong answers, and an editor view. Rendering
 * sets compNum and emits ids dg{compNum}_{option} and dp{compNum}_{gap}. retrieveAnswer later
 * reads the dp hidden inputs into answer.List, one entry per gap, and checkAnswer scores that list
 * against the gap numbers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using DORDANOR.data;
using DORDANOR.data.course.items;
using DORDANOR.visualize;
using DORDANOR.visualize.components.framework;

using System.Text.RegularExpressions;
using mshtml;

namespace DORDANOR.visualize.components
{
    public class DragAndDropComponent : DORDANOR.visualize.components.framework.OptionsComponent
    {
        public const string TAG = "drag-drop";

        // work variables
        public bool horizontal;
        /// <summary>
        /// This is the drag area's width in the vertical layout and its height in the horizontal
        /// one, as applied by renderQuestion and renderAnswer.
        /// </summary>
        public short size; // in percent

        // drop area node
        public XmlNode dropArea;

        /// <summary>
        /// Default number of signs of the drop area. This value can be changed in the properties panel.
        /// </summary>
        public short defaultDropSign;

        /// <summary>
        /// The header text for the drag area.
        /// </summary>
        public string dragHeaderText;

        /// <summary>
        /// The header text for the drop area.
        /// </summary>
        public string dropHeaderText;

        /// <summary>
        /// Determines if a dropped item stays in it's drop area when the drag-and-drop task will be left and the
        /// record will be recreated.
        /// </summary>
        public bool leaveDrag;

        /// <summary>
        /// Position of this component among the drag-and-drop components on the page. It is
        /// assigned during rendering and reused by retrieveAnswer to find its dp inputs, so a
        /// render must come before retrieval.
        /// </summary>
        public short compNum;

        public DragAndDropComponent()
        {
            this.elementId = string.Format("dragdrop{0}", this.compId);
            this.tag = TAG;

            this.horizontal = false;
            this.dropArea = null;
            this.leaveDrag = false;

            // The drop area starts as a clone of an empty fragment, so a component without a
            // drop-text child has zero gaps instead of a null node.
            XmlDocumentFragment fragment = new XmlDocument(){PreserveWhitespace = true}.CreateDocumentFragment();
            fragment.InnerXml = "";
            this.dropArea = fragment.Clone();

            this.size = 25;
            this.defaultDropSign = 10;
            this.dragHeaderText = "";
            this.dropHeaderText = "";
            this.compNum = 0;
        }

        public DragAndDropComponent(XmlNode node) : this()
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                switch(child.Name)
                {
                    /* <drop-text> */
                    case "drop-text":
                    {
                        // The continue resumes the foreach; with several drop-text children the
                        // last one wins.
                        this.dropArea = child.Clone();
                        continue;
                    }/* </drop-text> */
                }
            }

            /* <drag-drop> */
            if (node.Attributes != null)
            {
                XmlAttribute attribute = node.Attributes["orientation"];

                if (attribute != null)
                    this.horizontal = attribute.Value.ToLower().Equals("horizontal");

                attribute = node.Attributes["size"];

                // XmlConvert throws on a non-numeric or out-of-range size, whereas an unparsable
                // dropsign falls back to 10 below.
                if (attribute != null)
                    this.size = XmlConvert.ToInt16(attribute.Value);

                attribute = node.Attributes["leavedrag"];

                if (attribute != null)
                    this.leaveDrag = XmlConvert.ToBoolean(attribute.Value);

                attribute = node.Attributes["dropsign"];

                // TryParse leaves 0 in the field on failure, so the default of 10 has to be
                // restored explicitly.
                if (attribute != null && !short.TryParse(attribute.Value, out this.defaultDropSign))
                    this.defaultDropSign = 10;

                attribute = node.Attributes["dragheader"];

                if (attribute != null)
                    this.dragHeaderText = AnyComponent.unescapeString(attribute.Value);

                attribute = node.Attributes["dropheader"];

                if (attribute != null)
                    this.dropHeaderText = AnyComponent.unescapeString(attribute.Value);
            }
            /* </drag-drop> */

            this.getOptionsFromNode(node);
        }

        public override string ToString(bool appendOptions)
        {
            StringBuilder build = new StringBuilder();

            build.AppendFormat("<{0}", this.tag);

            if (this.horizontal)
                build.Append(" orientation=\"horizontal\"");

            // Size is written only for the vertical layout, so a horizontal component reloads with
            // the default of 25.
            if (!this.horizontal)
                build.AppendFormat(" size=\"{0}\"", this.size);

            if (this.leaveDrag)
                build.Append(" leavedrag=\"true\"");

            build.AppendFormat(" dropsign=\"{0}\"", this.defaultDropSign);

            if (this.dragHeaderText.Length != 0)
                build.AppendFormat(" dragheader=\"{0}\"", AnyComponent.escapeString(this.dragHeaderText));

            if (this.dropHeaderText.Length != 0)
                build.AppendFormat(" dropheader=\"{0}\"", AnyComponent.escapeString(this.dropHeaderText));

            // With appendOptions false only the bare tag and an empty drop-text are written;
            // reverseEngineerTag builds on that and fills in options and drop text itself.
            if (appendOptions)
            {
                build.AppendLine(">");
                build.AppendFormat("<drop-text>{0}</drop-text>", this.dropArea.InnerXml);

                for (short o = 0; o < this.options.Count; o++)
                {
                    build.AppendFormat("<option>{0}", this.options[o].InnerXml);
                    build.AppendLine("</option>");
                }

                build.AppendFormat("</{0}>", tag);
            }
            else
                build.AppendFormat("><drop-text></drop-text></{0}>", TAG);

            return build.ToString();
        }

        public override string GetLectorText()
        {
            string text = this.dropArea.InnerText;

            // Each gap marker becomes the option's plain text padded with spaces. For example,
            // "The [0] is red" with option 0 "apple" reads "The  apple  is red". Markers with no
            // matching option remain as written.
            for (int i = 0; i < this.options.Count; i++)
                text = text.Replace("[" + i + "]", " " + this.options[i].InnerText + " ");

            return text;
        }

        protected override void renderQuestion()
        {
            StringBuilder drop = new StringBuilder();
            StringBuilder tmp = new StringBuilder();
            StringBuilder result = new StringBuilder();
            string option = "";

            // Empty gaps show as underscores, one per defaultDropSign, so the default of 10 gives
            // ten underscores. The same string is passed to dpInitDrop for every gap.
            option = new string('_', this.defaultDropSign);

            short dropCount = this.dropCount();
            this.compNum = this.getComponentNum();

            List<string> options = this.renderOptions(this.options);
            short i;

            // Script hooks are registered only outside SELECT mode. In SELECT mode the options
            // appear in stored order without handlers, and the drop area is output without gap
            // substitution.
            if(this.host.mode != Visualizer.MODE.SELECT)
            {
                this.host.addOnMouseMoveCall("dpMoveDrag(event);");
                this.host.addOnMouseUpCall("dpDragMatchDrop(event);");

                for (i = 0; i < dropCount; i++)
                {
                    this.host.addOnLoadCall(string.Format("dpInitDrop({0}, {1}, `{2}`);", compNum, i, option));
                }

                // if a dragdrop-component is inserted then this function will get called too.
                this.host.addOnLoadCall("dpInitDragDrop();");

                this.host.addOnLoadCall(string.Format("dbInitLeaveDrop({0}, {1})",
                    this.compNum, this.leaveDrag ? "true" : "false"));
            }



            // Selects which CSS dimension the size percentage controls, matching the layout
            // direction.
            string variableOption = this.horizontal ? "height" : "width";


            res.Append("<table border=`0` cellpadding=`5` style=`width: 95%`><tr>");
            
            // The vertical layout places drag and drop areas side by side, so both headers share
            // one row and appear only when both are set. The horizontal layout stacks the drop
            // area below and gives each header its own row; the drop header there also needs both
            // to be set.
            if (!this.horizontal)
            {
                if (this.dragHeaderText.Length != 0 && this.dropHeaderText.Length != 0)
                    res.AppendFormat("<th>{0}</th><th>{1}</th></tr><tr>", this.dragHeaderText, this.dropHeaderText);
            }
                
            else if (this.dragHeaderText.Length != 0)
                res.AppendFormat("<th>{0}</th></tr><tr>", this.dragHeaderText);

            res.AppendFormat("<td valign=`top` style=`{0}: {1}%;",
                    variableOption, this.size);

            res.Append(" cursor: default; line-height: 150%;`>");


            // create the sequenceOrder array
            this.createSequenceOrder();


            short id;
            string classN, idValue;
            
            for (short k = 0; k < this.options.Count; k++)
            {
                // sequenceOrder, filled by createSequenceOrder, maps display position k to an
                // option index, so element ids stay tied to the option and not to its place on
                // screen.
                id = this.host.mode != Visualizer.MODE.SELECT ? this.answer.sequenceOrder[k] : k;

                classN = "dpDragDefault";
                idValue = string.Format("dg{0}_{1}",
                    this.compNum, id);

                // if there are already used options, disable the used ones.
                if (this.answer.List.Count > 0 && this.answer.List.Contains(id) &&
                    this.host.mode != Visualizer.MODE.SELECT)
                {
                    // An option already placed in some gap is greyed out and its hidden input is
                    // left empty.
                    classN = "dpDragDisabled";
                    idValue = "";
                }
                
                // a hidden field to save the value of the selected option
                res.AppendFormat("<input type=`Hidden` id=`dg{0}_{1}_id` value=`{2}` />",
                    this.compNum, id, idValue);

                // span above the draggable
                if (this.horizontal) res.Append("<span style=`margin-right: 5px`>");

                res.AppendFormat("<span id=`dg{0}_{1}`",
                    this.compNum, id);

                if (this.host.mode != Visualizer.MODE.SELECT)
                {
                    res.Append(" onmousedown=`return dpStartDrag(this, event);`");
                    res.Append(" onmouseover=`dpActivateDrag(this);`");
                    res.Append(" onmouseout=`dpDeActivateDrag(this);`");
                }

                res.AppendFormat(" class=`{0}`>", classN);

                res.Append(options[id]);

                res.Append("</span>");

                if (this.horizontal) res.Append("</span> ");
                else res.AppendLine("<br/>");
            }
            res.Append("</td>");
            /* </drag-area> */

            if (this.horizontal)
            {
                res.AppendLine("</tr><tr>");

                if (this.dropHeaderText.Length != 0 && this.dragHeaderText.Length != 0)
                    res.AppendFormat("<th>{0}</th></tr><tr>", this.dropHeaderText);
            }



            res.Append("<td valign=`top` style=`line-height: 150%;`>");

            /* get the drop-areas */
            this.host.renderComponents(this.dropArea, drop);



            // Gap markers allow one or two digits, so [0] to [99] count as gaps and text such as
            // [100] is left alone.
            string regex = @"\[\d{1,2}\]";

            /* <drop-area> ============================================================================= */
            if (this.host.mode != Visualizer.MODE.SELECT)
            {
                string dropBusyImage = host.data.storage.getTempFileRelative(@"gadgets/dropbusy.gif");

                // Each pass replaces only the first remaining marker, so gap m is the m-th marker
                // in document order; its number does not decide its position. answer.List[m] holds
                // the placed option or -1, and a placed option is stored as "compNum_option", e.g.
                // "0_3", which retrieveAnswer splits again.
                for (short m = 0; m < dropCount; m++)
                {
                    tmp.Length = 0;

                    string _id = "";

                    if (this.answer.List.Count > 0 && this.answer.List[m] != -1)
                        _id = this.compNum + "_" + this.answer.List[m];

                    tmp.AppendFormat(@"&#160;<input type=`Hidden` id=`dp{0}_{1}_id` value=`{2}` />",
                        this.compNum, m, _id);

                    string _className = "dpDropDefault";

                    if (this.answer.List.Count > 0 && this.answer.List[m] != -1)
                        _className = "dpDragDropped";

                    tmp.AppendFormat("<span class=`{0}` id=`dp{1}_{2}` onclick=`dpReleaseDrop(this);` onselectstart=`return false;`>",
                        _className, this.compNum, m);


                    if (this.answer.List.Count > 0 && this.answer.List[m] != -1)
                        tmp.Append(options[this.answer.List[m]]);
                    else
                        tmp.Append(option);

                    tmp.Append("</span>");


                    Regex optionsRegEx = new Regex(regex);
                    result.Append(optionsRegEx.Replace(drop.ToString(), tmp.ToString(), 1));

                    // The substituted text becomes the input for the next gap, and the builders
                    // are emptied for reuse.
                    drop.Length = 0;
                    drop.Append(result);
                    result.Length = 0;
                }
            }
            /* </drop-area> */

            res.Append(drop);
            res.Append("</td></tr></table>");

            // Only SCORM output receives the setInteraction call listing the expected option
            // numbers.
            if (this.host.type == Visualizer.TYPE.SCORM)
                this.addSetInteractionCall();
        }

        protected override void renderAnswer()
        {
            StringBuilder drop = new StringBuilder();
            StringBuilder tmp = new StringBuilder();
            StringBuilder result = new StringBuilder();

            short dropCount = this.dropCount();
            short id;
            short targetId;
            Match match;
            string regex = @"\[\d{1,2}\]";

            this.compNum = this.getComponentNum();

            List<string> options = this.renderOptions(this.options);

            string variableOption = this.horizontal ? "height" : "width";


            res.Append("<table border=`0` cellpadding=`5`><tr>");

            if (!this.horizontal)
            {
                if (this.dragHeaderText.Length != 0 && this.dropHeaderText.Length != 0)
                    res.AppendFormat("<th>{0}</th><th>{1}</th></tr><tr>", this.dragHeaderText, this.dropHeaderText);
            }

            else if (this.dragHeaderText.Length != 0)
                res.AppendFormat("<th>{0}</th></tr><tr>", this.dragHeaderText);

            res.Append("<td valign=`top`");
            res.AppendFormat(" style=`{0}: {1}%; cursor: default; line-height: 150%;`>",
                variableOption, this.size);



            /* create the sequenceOrder array */
            this.createSequenceOrder();

            // Every option is listed disabled in sequenceOrder as a static reference beside the
            // solution.
            for (short c = 0; c < this.options.Count; c++)
            {
                id = this.answer.sequenceOrder[c];

                if (this.horizontal)
                    res.Append("<span style=`margin-right: 5px`>");

                res.AppendFormat("<input type=`Hidden` id=`dg{0}_{1}_id` value=`dg{0}_{1}` />",
                    this.compNum, id);

                res.AppendFormat("<span id=`dg{0}_{1}` class=`dpDragDisabled`>",
                    this.compNum, id);

                res.Append(options[id]);

                res.Append("</span>");

                if (!this.horizontal)
                    res.AppendLine("<br/>");

                else res.Append("</span> ");
            }
            res.Append("</td>");



            if (this.horizontal)
            {
                res.AppendLine("</tr><tr>");

                if (this.dropHeaderText.Length != 0 && this.dragHeaderText.Length != 0)
                    res.AppendFormat("<th>{0}</th></tr><tr>", this.dropHeaderText);
            }

            res.Append("<td style=`line-height: 150%;` valign=`top`>");

            this.host.renderComponents(this.dropArea, drop);

            for (short i = 0; i < dropCount; i++)
            {
                tmp.Length = 0;

                // find the [d]_id
                string file = drop.ToString();
                // The number inside the first remaining marker is the correct option for gap i;
                // for example, "[2]" gives targetId 2.
                match = Regex.Match(file, regex);

                string value = match.Value;

                short.TryParse(value.Substring(1, value.Length - 2), out targetId);

                // Without a stored answer, every gap counts as unanswered (-1).
                if (this.answer.List.Count > 0)
                    id = this.answer.List[i];

                else id = -1;


                /* check if draged option is correct, if it is wrong mark the option */
                if (id != targetId)
                {
                    // A mismatch, including a missing answer, shows the given answer in a
                    // wrong-answer span followed by " | " and then the correct option. Example:
                    // markers "[2] … [0]" with answer {2, 1} show gap 0 as option 2 alone and gap
                    // 1 as option 1 | option 0.
                    tmp.Append("<span class=`dpDropWrongAnswer`>");

                    // no answer.
                    if (id == -1)
                        tmp.Append(Txt.get("component.info.no-answer", this.host.data.course.languageSource));

                    // draged wrong option.
                    else
                        tmp.Append(options[id]);

                    tmp.Append("</span> | ");
                }



                tmp.AppendFormat("<input type=`Hidden` id=`dp{0}_{1}_id` value=`` />",
                    this.compNum, i);
                
                tmp.AppendFormat("<span class=`dpDropGoodAnswer` id=`dp{0}_{1}`>",
                    this.compNum, i);  // span

                // A marker number beyond the option list reports an error and leaves the
                // correct-answer span empty.
                if (targetId < options.Count)
                    tmp.Append(options[targetId]);

                else Txt.MessageError(string.Format(Txt.get("component.error.out-of-range"), targetId, options.Count - 1));

                tmp.Append("</span>"); // span



                Regex optionsRegEx = new Regex(regex);
                result.Append(optionsRegEx.Replace(drop.ToString(), tmp.ToString(), 1));

                drop.Length = 0;
                drop.Append(result);
                result.Length = 0;
            }

            res.Append(drop);
            res.Append("</td></tr></table>");
        }

        protected override void renderEdit()
        {
            // The editor lists each option in a dashed cell labelled with its marker number. It
            // ends with the drop text in a cell with id droptext, the id reverseEngineerContent
            // searches for.
            res.AppendFormat("<table cellspacing=`2` cellpadding=`2` id=`{0}`", this.elementId);
            res.AppendFormat(" ondblclick=`edDblClick('{0}');`", this.elementId);
            res.Append(">");

            for (short i = 0; i < this.options.Count; i++)
            {
                string optionId = string.Format("option{0}", i);

                res.AppendFormat("<tr><td>[{0}]: </td><td id=`{1}` style=`", i, optionId);
                res.AppendFormat(" border: 1px dashed {0};`>", "#A0A0A0");

                host.renderComponents(this.options[i], res);

                res.Append("</td></tr>");
            }

            res.Append("<tr><td colspan=`2` id=`droptext`>");

            this.host.renderComponents(this.dropArea, res);

            res.Append("</td></tr>");
            res.Append("</table>");
        }

        /// <summary>
        /// Renders all options in a given list.
        /// </summary>
        /// <returns>The list with the rendered options.</returns>
        private List<string> renderOptions(List<XmlNode> options)
        {
            // Entries keep the option indices, so options[id] in the render methods is the HTML of
            // option id.
            List<string> res = new List<string>();
            StringBuilder option = new StringBuilder();

            for (int i = 0; i < options.Count; i++)
            {
                option.Length = 0;

                this.host.renderComponents(options[i], option);

                res.Add(option.ToString());
            }

            return res;
        }

        public override bool disableTextSelecting
        {
            get { return true; }
        }

        private void addSetInteractionCall()
        {
            // Marker numbers are collected in document order, so for "[2] and [0]" the call
            // receives "2,0". The element name uses compId, not compNum.
            string which = this.dropArea.InnerXml;

            MatchCollection optionsMatches = Regex.Matches(which, @"\[(\d{1,2})\]");

            string[] targets = new string[optionsMatches.Count];

            for (int i = 0; i < optionsMatches.Count; i++)
                targets[i] = optionsMatches[i].Groups[1].Value;

            this.host.addOnLoadCall(string.Format("setInteraction(`dp{0}`,`{1}`)",
                this.compId, string.Join(",", targets)));
        }

        public override ComponentAnswer retrieveAnswer(IHTMLDocument3 doc)
        {
            short id = -1;

            // The list is rebuilt with exactly one entry per gap, in gap order, which checkAnswer
            // and renderAnswer index by position.
            this.answer.List.Clear();

            short dropCount = this.dropCount();

            for (short i = 0; i < dropCount; i++)
            {
                string file = this.getInputElementString(doc, string.Format("dp{0}_{1}_id", this.compNum, i));

                // A stored value such as "1_4" is cut after its first underscore, leaving the
                // option index 4. An empty, missing or non-numeric value becomes -1.
                if (file != null && Regex.IsMatch(file, @"\d+_\d+"))
                    file = file.Remove(0, file.IndexOf('_') + 1);

                if (!short.TryParse(file, out id))
                    id = -1;

                this.answer.List.Add(id);
            }

            return this.answer;
        }

        public override byte checkAnswer()
        {
            string dropText = this.dropArea.InnerXml;
            MatchCollection matches;

            string regex = @"\[\d{1,2}\]";

            matches = Regex.Matches(dropText, regex);

            short dropCount = this.dropCount();

            // Each gap is worth an equal share. With three gaps, each is worth 33.33 points, so
            // two right and one wrong give 66.67, rounded up to 67, or 33.33, rounded up to 34,
            // when wrong answers are penalised. With zero gaps the division yields infinity, but
            // the loop never runs and the score is 0.
            float scoreUnit = 100F / dropCount;

            float points = .0F;

            // check all single drop-fields if have right options.
            for (short i = 0; i < dropCount; i++)
            {
                short targetId = -1;
                // matches[i] and answer.List[i] both refer to gap i, so answer.List must already
                // hold one entry per gap, as retrieveAnswer builds it.
                string file = matches[i].Value;

                short.TryParse(file.Substring(1, file.Length - 2), out targetId);

                // check null values
                // ignore if no answer has been selected. can be an error on a second try.
                if (answer.List[i] != -1 && targetId != -1)
                {
                    // give points.
                    if (targetId == answer.List[i])
                        points += scoreUnit;

                    // remove points.
                    else if (this.host.isExamEvalPenality)
                        points -= scoreUnit;
                }
            }

            // Penalties never push the score below zero.
            if (points < 0F)
                points = 0F;

            return (byte)Math.Ceiling(points);
        }

        /// <summary>
        /// Checks if a pattern matches the characters in the tag.
        /// </summary>
        /// <param name="pattern">The regular expression pattern to match against the characters in the tag.</param>
        /// <param name="opts">The options to use when matching.</param>
        /// <returns>
        /// True > the corresponding string matches the pattern.
        /// False > the corresponding string doesn't match the regular expression pattern.
        /// </returns>
        public override bool FindText(string pattern, RegexOptions opts)
        {
            // The base search runs first; then the drop text's plain text and both header strings
            // are tried with the same pattern and options.
            bool res = base.FindText(pattern, opts);

            if (res) return true;

            if (Regex.IsMatch(this.dropArea.InnerText, pattern, opts)) return true;

            if (Regex.IsMatch(this.dragHeaderText, pattern, opts)) return true;

            if (Regex.IsMatch(this.dropHeaderText, pattern, opts)) return true;

            return false;
        }

        public override string[] checkDefinition(ItemBody item, List<string> usedMediaFiles)
        {
            List<string> res = new List<string>();

            string regex = @"\[\d{1,2}\]";

            // A drop text without any marker is reported once. Otherwise, each marker whose number
            // has no option, e.g. [5] with five options, is reported with its page number.
            MatchCollection matches = Regex.Matches(this.dropArea.InnerText, regex);

            /* dont exist options */
            if (matches.Count == 0)
                res.Add(string.Format(Txt.get("validator.error.no-option"),
                    item.pageNum, elementId));

            else
            {
                /* exist options (check if they fit) */
                for (short i = 0; i < matches.Count; i++)
                {
                    short position;

                    string match = matches[i].Value;
                    match = match.Substring(1, match.Length - 2);

                    position = Convert.ToInt16(match);

                    if (position >= this.options.Count)
                        res.Add(string.Format(Txt.get("validator.error.no-source"),
                            item.pageNum, matches[i].Value));
                }
            }

            return res.ToArray();
        }

        /// <summary>
        /// Counts the number of drop fields in the drop area.
        /// </summary>
        /// <returns>The number of drop fields.</returns>
        protected short dropCount()
        {
            MatchCollection matches;

            string regex = @"\[\d{1,2}\]";

            // Gaps are counted in the XML markup, as in the scoring and SCORM target code.
            matches = Regex.Matches(this.dropArea.InnerXml, regex);

            return (short)matches.Count;
        }

        /// <summary>
        /// Gets a number of a component by couting all of the same type besides the one calling this function.
        /// </summary>
        /// <returns>The component number.</returns>
        protected short getComponentNum()
        {
            // All drag-and-drop components in host.usedComponents are counted and one is
            // subtracted, so three listed give 2 and zero or one give 0. The result becomes the
            // suffix in the dg and dp ids, keeping several such tasks on one page apart.
            if (this.host.usedComponents == null)
                return 0;

            short num = 0;

            foreach (AnyComponent component in this.host.usedComponents)
            {
                if (component is DragAndDropComponent)
                    num++;
            }

            return (short)Math.Max(0, (num - 1));
        }

        public override XmlNode reverseEngineerTag(XmlNode srcNode, XmlNode destNode, RevEngData data)
        {
            // Settings come from this instance via ToString(false), which yields a drag-drop
            // element with an empty drop-text. The options, and then the drop text, are rebuilt
            // from srcNode.
            XmlDocumentFragment docFragment = data.doc.CreateDocumentFragment();
            docFragment.InnerXml = this.ToString(false);

            this.reverseEngineerOptions(srcNode, docFragment.FirstChild, data);

            XmlNode dropArea = docFragment.FirstChild["drop-text"];
            dropArea.InnerXml = "";
            reverseEngineerContent(srcNode, dropArea, data);

            return destNode.AppendChild(docFragment);
        }

        protected void reverseEngineerContent(XmlNode srcNode, XmlNode destNode, RevEngData data)
        {
            // is there some content?
            if (srcNode.FirstChild == null)
                return;

            XmlNode child = srcNode.FirstChild;

            // This is a depth-first walk over srcNode's children. An element with id droptext is
            // converted into destNode and not descended into, any other node with children is
            // searched recursively, and the walk stops after the last sibling.
            do
            {
                XmlAttribute at = null;

                if(child.Attributes != null)
                    at = child.Attributes["id"];

                if(at != null && at.Value == "droptext")
                {
                    reverseEngineerText(child, destNode, data);
                }

                else if(child.HasChildNodes)
                {
                    this.reverseEngineerContent(child, destNode, data);
                }

                child = child.NextSibling;
            } while (child != null);
        }
    }
}
