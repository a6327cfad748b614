/*
 * Defines a course component in which learners drag option items into several drop areas, and each
 * drop area has its own comma-separated list of correct option indices. The XML constructor reads
 * attributes, sizes the drop areas from the drop-answers and drop-headers sections, loads the
 * options and fills one answer and one header slot per drop. The render methods emit HTML and
 * register client-side script calls on the host for question, answer-review and editor modes.
 * retrieveAnswer reads each drop's hidden field into answer.SList, checkAnswer scores those
 * strings as a percentage, and ToString and reverseEngineerTag write the data back as m-drop
 * markup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using DORDANOR.data;
using DORDANOR.data.course.items;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.visualize.components
{
    /// <summary>
    /// fn: Wielokrotny Drag and Drop - co do ilosci przyporzadkowan
    /// 
    /// XMLowy tag , eg
    /// <m-drop>
    ///     <option><img src="01.jpg" /></option>
    ///     <option><img src="02.jpg" /></option>
    ///     <option><img src="03.jpg" /></option>
    ///     <drop-answers>
    ///         <d-answer>2,1</d-answer>
    ///         <d-answer>0</d-answer>
    ///     </drop-answers>
    /// </m-drop>
    /// </summary>
    public class MultiDragDropComponent : OptionsComponent
    {
        public const string TAG = "m-drop";

        public List<string> correctAnswers;       // miejsca na ktore mozna przydzielac odpowiedzi
        /// <summary>
        /// When true, dropped options stay draggable: disabledOptions then marks nothing, and
        /// mdDragMatchDrop receives 1 instead of 0.
        /// </summary>
        public bool leaveDrag;
        /// <summary>
        /// Number of drop areas; the XML constructor grows correctAnswers and dropHeaderText to
        /// this many entries, and every per-drop loop indexes those lists up to it.
        /// </summary>
        public short dropCount;
        public string dragHeaderText;       // tekst opisowy do bloku obrazków, nad nimi. np. Materiały używane podczas operacji ratunkowych.
        public List<string> dropHeaderText;       // tekst opisowy u gory nad miejscem drop
        /// <summary>
        /// renderQuestion treats this as a percentage of the template height, so 40 on a 600px
        /// template gives 240px.
        /// </summary>
        public int height;				        // height of the drop area
        /// <summary>
        /// Constructor - tworzenie nowego komponentu
        /// </summary>
        public MultiDragDropComponent() : base() 
        {
            // compId comes from the base constructor, so each instance gets its own element id
            // such as mdrop3.
            elementId = String.Format("mdrop{0}", compId);
            tag = MultiDragDropComponent.TAG;
            leaveDrag = false;
            dropCount = 1;             
            correctAnswers = new List<string>();
            // One empty slot per list matches dropCount 1, so a component built without XML can
            // still be rendered and serialized for a single drop.
            correctAnswers.Add(""); 
            dragHeaderText = "";
            dropHeaderText = new List<string>();
            dropHeaderText.Add("");
            height = 40;
        }
       
        /// <summary>
        /// Konstruaktor z nadaniem parametrów
        /// </summary>
        /// <param name="node"></param>
        public MultiDragDropComponent(XmlNode node) : this()
        {
            // Missing attributes keep the defaults from the parameterless constructor; present
            // ones must be valid XML boolean and integer text, or XmlConvert throws.
            if (node.Attributes != null)
            {
                XmlAttribute a;
                a = node.Attributes["leavedrag"];
                if (a != null) { leaveDrag = XmlConvert.ToBoolean(a.Value); }
                a = node.Attributes["height"];
                if (a != null) { height = XmlConvert.ToInt32(a.Value); }
            }
            // dropCount must be known before the padding loop below and before getRestFromNode,
            // which ignores entries at or beyond dropCount.
            countDropAreas(node);
            getOptionsFromNode(node);

            // The lists already hold one entry, so adding dropCount-1 gives exactly dropCount
            // slots; e.g. dropCount 3 leaves both lists with 3 empty strings ready to be
            // overwritten by position.
            for (short i = 1; i < dropCount; i++)
            {
                correctAnswers.Add("");
                dropHeaderText.Add("");
            }

            XmlNode clone;
            foreach (XmlNode n in node.ChildNodes)
            {
                switch (n.Name)
                {
                    case "option":
                        // Options were already read by getOptionsFromNode.
                        continue;
                    case "drop-answers":
                        // Each section goes to getRestFromNode separately, so its position counter
                        // restarts at zero and answers and headers both fill from drop 0.
                        clone = n.Clone();
                        getRestFromNode(clone);
                        continue;
                    case "drop-headers":
                        clone = n.Clone();
                        getRestFromNode(clone);
                        continue;

                }
            }
        }

        /// <summary>
        /// Przedstawienie komponentu jako tekstu
        /// </summary>
        public override string ToString(bool appendOptions)
        {
            StringBuilder str = new StringBuilder();
            // Attribute quotes are written as backticks and turned into double quotes by the final
            // Replace, which also converts any backtick inside option XML, answers or headers.
            str.AppendFormat("<{0}", tag);
            if (leaveDrag) { str.Append(" leavedrag=`true`"); }
            str.AppendFormat(" height=`{0}`", height);
            str.Append(">");
           
            //drop answers
            str.Append("<drop-answers>");
            for (short i = 0; i < dropCount; i++)
            {
                // If the list is shorter than dropCount, every d-answer is written empty, not only
                // the missing ones.
                if (correctAnswers.Count >= dropCount)
                {
                    str.AppendFormat("<d-answer>{0}</d-answer>", correctAnswers[i]);
                }
                else
                {
                    str.Append("<d-answer></d-answer>");
                }
            }
            str.Append("</drop-answers>");

            // drop headers
            str.Append("<drop-headers>");
            for (short i = 0; i < dropCount; i++)
            {
                // Same rule as the answers: a short header list makes every header element empty.
                if (dropHeaderText.Count >= dropCount)
                {
                    str.Append(String.Format("<header>{0}</header>", dropHeaderText[i]));                    
                }
                else
                {
                    str.Append("<header></header>");
                }
            }
            str.Append("</drop-headers>");
            
            // options
            if (appendOptions)
            {
                for (short i = 0; i < options.Count; i++)
                {
                    str.AppendFormat("<option>{0}", options[i].InnerXml);
                    str.AppendLine("</option>");
                }
            }
            str.AppendFormat("</{0}>", tag);
            str.Replace("`", "\"");
            return str.ToString();
        }

        /// <summary>
        /// <para> Method for getting text for reader (like for blind). </para>
        /// <para> N.B.: process that atomatically is vulnerable to mistakes. <br /> 
        ///   after generating reader-text it should be view and revised manually </para>
        /// </summary>
        /// <returns>  </returns>
        public override string GetLectorText ()
        {
            return "ERR: tekst komponentu multi drag-drop - UNTESTED!";
        }

        #region RENDERERS
        /// <summary>
        /// Renderowanie kodu dla Question
        /// </summary>
        protected override void renderQuestion()
        {
            XmlNode xmlImage;
            StringBuilder s = new StringBuilder();
            
            // Relative path of the busy-state image, handed to mdInitDragDrop on page load.
            String res2 = host.data.storage.getTempFileRelative("gadgets/dropbusy.gif");
            // Marks options that already sit in some drop so they render as disabled; with
            // leaveDrag true nothing is marked.
            bool[]  disabled = disabledOptions(leaveDrag);
            short droppedCount = 0;
            int i;
 
            // In SELECT mode nothing is draggable, so no mouse handlers or initialisation calls
            // are registered; only the static layout and correct answers are shown.
            if (host.mode != Visualizer.MODE.SELECT)
            {
                host.addOnMouseMoveCall(String.Format(
                    "mdMoveDrag(event);"
                    ));
                host.addOnMouseUpCall(String.Format(
                    "mdDragMatchDrop(event, {0});", leaveDrag ? 1 : 0
                ));
                // One mdInitDrop call per drop area, with indices matching the md{i} div ids
                // written below.
                for (i = 0; i < dropCount; i++)
                {
                    host.addOnLoadCall(String.Format("mdInitDrop({0});", i));
                }
                host.addOnLoadCall(String.Format("mdInitDragDrop(`{0}`);", res2));
            }
            res.Append("<table border=`0` cellpadding=`5` width=`100%`><tr>");
            res.Append("<td valign=`top` style=`cursor: default; line-height: 150%;`>");
            // Fills answer.sequenceOrder, which maps display position to option index outside
            // SELECT mode; in SELECT mode options keep their stored order.
            createSequenceOrder();
            short sequelFix;
            string drgClass, idVal;
            for (i = 0; i < options.Count; i++)
            {
                // sequelFix is the option index shown at position i; the dg ids use this index,
                // not the display position, so script ids stay tied to the option.
                sequelFix = (host.mode != Visualizer.MODE.SELECT) ? answer.sequenceOrder[i] : (short) i;
                drgClass = "mdDragDefault";
                idVal = string.Format("dg{0}", sequelFix);
                xmlImage = options[sequelFix].Clone();
                // A disabled option gets an empty hidden id value and no usable class, so the
                // script sees it as already used.
                if (disabled[sequelFix] && (host.mode != Visualizer.MODE.SELECT))
                {
                    drgClass = "mdDragDisabled";
                    idVal = "";
                }
                res.AppendFormat("<input type=`Hidden` id=`dg{0}_id` value=`{1}` />", sequelFix, idVal);
                res.AppendFormat("<span style=`margin-right: 5px`><span id=`dg{0}`", sequelFix);
                if (host.mode != Visualizer.MODE.SELECT)
                {
                    res.Append(" onmousedown=`return mdStartDrag(this, event);`");
                }
                res.AppendFormat(" class=`{0}`>", drgClass);
                host.renderComponents(xmlImage, res);
                res.Append("</span></span> ");
            }
            res.Append("</td></tr>");
            res.Append("<tr><td valign=`top`>");
            res.Append("<table cellspacing=`5` width=`95%` border=`0`><tr>");

            short perc = 0;
            string percStr = "";
            // Drop height in pixels derived from the height percentage; e.g. template height 600
            // and height 40 gives 240.
            int newHeight = this.host.tmpl.height * this.height / 100;

            // More than three drops are laid out at 33% width and the height is split across rows;
            // e.g. 5 drops give ceil(5/3)=2 rows, so 240px becomes 120px.
            if (dropCount > 3)
            {
                perc = 33;
                int rows = (Int32)Math.Ceiling((dropCount / 3f));
                newHeight /= rows;
            }
            else
            {
                // Up to three drops share the width evenly; e.g. 2 drops give 50% each.
                perc = (short)(100 / dropCount);
            }

            for (short i1 = 0; i1 < dropCount; i1++)
            {
                // There is a single row break, before the fourth drop, so drops from the fourth on
                // all share the second row.
                if (i1 == 3)
                {
                    res.Append("</tr><tr>");
                }
                if (perc != 0)
                {
                    percStr = String.Format(" style=`width: {0}%`", perc);
                }
                res.AppendFormat("<td{0}>", percStr);
                res.AppendFormat("<div id=`md{0}`", i1);
                res.AppendFormat(" style=`position: relative; width: 100%; height: {0}px;", newHeight);
                res.Append(" overflow: auto; border: solid 1px black;`>");
                // This hidden field holds the drop's comma-separated option indices;
                // retrieveAnswer reads it back by the same md{i}_answer id.
                res.AppendFormat("<input type=`Hidden` id=`md{0}_answer`", i1);
                string valid = "";
                // A learner answer is expected to have one entry per drop. Drops without a stored
                // entry are shown as empty.
                if (answer.SList != null && answer.SList.Count > i1)
                {
                    valid = answer.SList[i1];
                }
                res.AppendFormat(" value=`{0}` />", valid);

                if (dropHeaderText.Count > 0)
                {
                    res.Append(String.Format("<div align=`center`>{0}</div>", dropHeaderText[i1]));
                }
                // Authors in SELECT mode see the raw correct-answer string for each drop.
                if (host.mode == Visualizer.MODE.SELECT)
                {
                    res.AppendFormat("Poprawne: <br />{0}<br />", correctAnswers[i1]);
                }
                res.AppendFormat("<table id=`md{0}_table` cellpadding=`2` cellspacing=`2` border=`0`>", i1);

                if (host.mode != Visualizer.MODE.SELECT)
                {
                    short[] valids = null;
                    if (answer.SList != null && answer.SList.Count > i1)
                    {
                        // Rebuilds the items already dropped in this area so a stored answer is
                        // shown again when the page reloads.
                        valids = getAnswersFromString(answer.SList[i1]);
                    }
                    if (valids != null && valids.Length > 0)
                    {
                        for (short j = 0; j < valids.Length; j++)
                        {
                            // The shared builder is reset so each item's HTML is rendered in
                            // isolation before it is wrapped in its span.
                            s.Length = 0; //clear string
                            short keyVal = valids[j];
                            res.Append("<tr><td>");
                            // droppedCount runs across all drops, so item ids are numbered
                            // globally, not per drop; clicking an item calls mdReleaseDrop with
                            // its drop index.
                            res.AppendFormat("<input type=`Hidden` id=`md{0}_id` value=`{1}`/>", droppedCount, keyVal);
                            host.renderComponents(options[keyVal], s);
                            res.AppendFormat("</td><td><span id=`md{0}` onclick=`mdReleaseDrop(this, {1});`>",
                                droppedCount, i1);
                            res.Append(s.ToString());
                            res.Append("</span></td></tr>");
                            droppedCount++;
                        }
                    }
                }
                res.Append("</table></div>");
                res.Append("</td>");
            }
            res.Append("</tr></table>");
            // Total number of rendered dropped items, so the script can continue numbering new
            // items after them.
            res.AppendFormat("<input type=`Hidden` id=`md_dropped` value=`{0}`>", droppedCount);
            res.Append("</td></tr></table>");
            // SCORM output also registers the correct answers with the script through
            // setInteraction.
            if (host.type == Visualizer.TYPE.SCORM)
            {
                addSetInteractionCall();
            }
        }

        /// <summary>
        /// Renderuje sie gdy pokazuje answer.
        /// </summary>
        protected override void renderAnswer()
        {
            XmlNode xmlImage;
            StringBuilder s = new StringBuilder();
            short droppedCount = 0;
            res.Append("<table border=`0` cellpadding=`5` width=`100%`><tr>");
            res.Append("<td valign=`top` style=`cursor: default; line-height: 150%;`>");
            // Options are shown in the learner's sequence order, all with the disabled class
            // because nothing can be dragged during review.
            createSequenceOrder();

            short sequelFix;
            for (short i = 0; i < options.Count; i++)
            {
                sequelFix = answer.sequenceOrder[i];
                xmlImage = options[sequelFix].Clone();
                res.AppendFormat("<span style=`margin-right: 5px`><span id=`dg{0}` class=`mdDragDisabled`>", sequelFix);
                host.renderComponents(xmlImage, res);
                res.Append("</span></span> ");
            }

            res.Append("</td></tr>");
            res.Append("<tr><td valign=`top`>");
            res.Append("<table cellspacing=`5` width=`95%` border=`0`><tr>");

            short perc = 0;
            string percStr = "";
            // Fixed heights are used here instead of the template-based ones: 160px, or 80px when
            // there are more than three drops.
            string divHeight = "160px";
            for (short i = 0; i < dropCount; i++)
            {
                if (i == 3)
                {
                    res.Append("</tr><tr>");
                }
                if (dropCount > 3)
                {
                    if (i < 3)
                    {
                        // perc stays 33 for drops after the third because it is only set, never
                        // reset, within this branch.
                        perc = 33;
                    }
                    divHeight = "80px";
                }
                else
                {
                    perc = (short)(100 / dropCount);
                }
                if (perc != 0)
                {
                    percStr = String.Format(" style=`width: {0}%`", perc);
                }
                res.AppendFormat("<td{0}>", percStr);
                res.AppendFormat("<div id=`md{0}`", i);
                res.AppendFormat(" style=`position: relative; width: 100%; height: {0};", divHeight);
                res.Append(" overflow: auto; border: solid 1px black;`>");
                res.AppendFormat("<input type=`Hidden` id=`md{0}_answer`", i);
                string valid = "";
                if (answer.SList != null && answer.SList.Count > 0)
                {
                    valid = answer.SList[i];
                }
                res.AppendFormat(" value=`{0}` />", valid);

                if (dropHeaderText.Count > 0)
                {
                    res.Append(string.Format("<div align=`center`>{0}</div>", dropHeaderText[i]));
                }

                res.AppendFormat("<table id=`md{0}_table` cellpadding=`2` cellspacing=`2` border=`0`>", i);
                short[] valids = null;
                string tdClass = "";
                if (answer.SList != null && answer.SList.Count > 0)
                {
                    valids = getAnswersFromString(answer.SList[i]);
                }
                // Each dropped item is classed good or wrong by whether its index is in this
                // drop's correct list, and any correct index the learner left out is then added as
                // missing.
                short[] goods = getAnswersFromString(correctAnswers[i]);
                if (valids != null && valids.Length > 0)
                {
                    for (short j = 0; j < valids.Length; j++)
                    {
                        s.Length = 0; //clear string
                        short keyVal = valids[j];
                        // E.g. correct "2,1" and learner "1,0": option 1 is marked good, 0 wrong,
                        // and 2 is appended below as missing.
                        if (arrayContains(goods, keyVal))
                        {
                            tdClass = "mdDropGoodAnswer";
                        }
                        else
                        {
                            tdClass = "mdDropWrongAnswer";
                        }
                        host.renderComponents(options[keyVal], s);
                        res.AppendFormat("<tr><td class=`{0}`>{1}</td></tr>",
                            tdClass, s.ToString());
                        droppedCount++;
                    }
                }
                for (short j = 0; j < goods.Length; j++)
                {
                    // A correct index is listed as missing when the learner's list for this drop
                    // is empty or does not contain it.
                    if ((valids == null) || (valids.Length <= 0) || !arrayContains(valids, goods[j]))
                    {
                        s.Length = 0; //clear string
                        host.renderComponents(options[goods[j]], s);
                        res.AppendFormat("<tr><td class=`mdDropMissing`>{0}</td></tr>", s.ToString());
                    }
                }

                res.Append("</table></div>");
                res.Append("</td>");
            }
            res.Append("</tr></table>");
            res.AppendFormat("<input type=`Hidden` id=`md_dropped` value=`{0}`>", droppedCount);
            res.Append("</td></tr></table>");
        }

        /// <summary>
        /// Renderuje w Edytorze Kursu 
        /// </summary>
        protected override void renderEdit()
        {
            // The double-click handler opens editing for this table; the cell ids written below
            // are what reverseEngineerTag searches for.
            res.AppendFormat("<table cellspacing=`2` cellpadding=`2` id=`{0}`", elementId);
            res.AppendFormat(" ondblclick=`edDblClick('{0}');`", elementId);
            res.Append(">");
            for (short i = 0; i < options.Count; i++)
            {
                String id = String.Format("option{0}", i);
                res.AppendFormat("<tr><td>[{0}]: </td><td id=`{1}` style=`", i, id);
                res.AppendFormat(" border: 1px dashed {0};`>", "#A0A0A0");
                host.renderComponents(options[i], res);
                res.Append("</td></tr>");
            }
            res.AppendFormat("<tr><td colspan=`2`><b>{0}:</b></td></tr>", Txt.get("component.info.correct-answers"));
            for (short i = 0; i < dropCount; i++)
            {
                // Cells with ids starting "drop" hold the raw correct-answer string, which
                // reverseEngineerDropsAnswers turns back into d-answer elements.
                res.AppendFormat("<tr><td>Drop{0}</td><td id=`drop{0}` style=`", i);
                res.AppendFormat(" border: 1px dashed {0};`>", "#A0A0A0");
                res.AppendFormat("{0}</td></tr>", correctAnswers[i]);
            }
            res.AppendFormat("<tr><td colspan=`2`><b>{0}:</b></td></tr>", Txt.get("component.info.headers"));
            for (short i = 0; i < dropCount; i++)
            {
                // Cells with ids starting "header" are read back by reverseEngineerDropsHeaders.
                res.AppendFormat("<tr><td>Drop{0}</td><td id=`header{0}` style=`", i);
                res.AppendFormat(" border: 1px dashed {0};`>", "#A0A0A0");
                res.AppendFormat("{0}</td></tr>", dropHeaderText[i]);
            }
            res.Append("</table>");
        }
        #endregion

        #region PROPERTIES
        public override bool disableTextSelecting { get { return true; } }
        #endregion

        private void addSetInteractionCall()
        {
            // Drops are separated by "|" and options within a drop by commas; e.g. "2,1" and "0"
            // give "2,1|0".
            string[] answerStrings = correctAnswers.ToArray();
            host.addOnLoadCall(String.Format("setInteraction(`md{0}`,`{1}`)", compId,
                                String.Join("|", answerStrings)));
        }

        public override ComponentAnswer retrieveAnswer(mshtml.IHTMLDocument3 doc)
        {
            // The list is rebuilt in drop order, so afterwards it has exactly dropCount entries,
            // which checkAnswer requires.
            answer.SList.Clear();
            for (short i = 0; i < dropCount; i++)
            {
                string valids = getInputElementString(doc, String.Format("md{0}_answer", i));
                answer.SList.Add(valids);
            }
            return answer;
        }

        public override byte checkAnswer()
        {
            // A missing answer, or one whose drop count differs from the component's, scores 0.
            if ((answer.SList == null) ||
                (answer.SList.Count != dropCount))
            {
                return 0;
            }
            // Each correct index in any drop is worth the same share of 100, so a drop with more
            // correct items weighs more in the score.
            float percentValue = 0;
            short correctSum = 0;
            for (short i = 0; i < dropCount; i++)
            {
                short[] correctAwnsers = getAnswersFromString(correctAnswers[i]);
                correctSum += (short)correctAwnsers.Length;
            }
            // E.g. correct "2,1" and "0" give correctSum 3, so each matched index adds about
            // 33.33.
            float percentPerNumber = 100.0f / correctSum;
            for (short i = 0; i < dropCount; i++)
            {
                short[] studentAnswers = getAnswersFromString(answer.SList[i]);
                short[] correctAwnsers = getAnswersFromString(correctAnswers[i]);
                // An empty drop adds nothing and, skipping the penalty loop, loses nothing.
                if ((studentAnswers != null) && (studentAnswers.Length > 0))
                {
                    foreach (short val in correctAwnsers)
                    {
                        if (arrayContains(studentAnswers, val))
                        {
                            percentValue += percentPerNumber;
                        }
                    }
                    //wrong ones are punished by doing percentPerNumber*(-1)
                    if (host.isExamEvalPenality)
                    {
                        foreach (short val in studentAnswers)
                        {
                            if (!arrayContains(correctAwnsers, val))
                            {
                                percentValue -= percentPerNumber;
                            }
                        }
                    }
                }
            }
            // Penalties can push the sum below zero, which is clamped before conversion to byte.
            if (percentValue < 0)
            {
                percentValue = 0;
            }
            // The score is rounded up, so 33.33 becomes 34, and capped at 100 in case float
            // accumulation slightly exceeds it.
            return (byte)Math.Min(100, Math.Ceiling(percentValue));
        }

        public override bool FindText(string pattern, RegexOptions opts)
        {
            // Base matching runs first; after it come correct answers, then the drag header, then
            // each drop header, and the first match ends the search.
            if (base.FindText(pattern, opts))
            {
                return true;
            }
            else
            {
                foreach (string s in correctAnswers)
                {
                    if (Regex.IsMatch(s, pattern, opts))
                    {
                        return true;
                    }
                }
                if (Regex.IsMatch(dragHeaderText, pattern, opts))
                {
                    return true;
                }
                foreach (string d in dropHeaderText)
                {
                    if (Regex.IsMatch(d, pattern, opts))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #region OTHER
        /// <summary>
        /// The parameter receives leaveDrag; the returned array has one flag per option and is true
        /// where that option index appears in any stored drop list.
        /// </summary>
        protected bool[] disabledOptions(bool active) // true - czy option jest disabled (recznie przymiotniku leavedrag)
        {
            bool[] bResult = new bool[options.Count];

            // With no stored answer nothing has been dropped yet, so every option stays enabled.
            if (answer.SList.Count == 0) // gdy nie ma podanych, uznajemy ze wszystko jest oki
            {
                return bResult;
            }
            if (active) // jeżeli aktywne to wychodzi, tylko sporawdza aktywnosc opcjii leaveDrag
            {
                return bResult;
            }

            short selected = -1;
            for (short i = 0; i < answer.SList.Count; i++)
            {
                string valids = answer.SList[i];
                if ((valids != null) && (valids.Length > 0))
                {
                    string[] result = valids.Split(',');
                    foreach (string opt in result)
                    {
                        // Each comma part is parsed as an option index and used directly as an
                        // index into the result array.
                        selected = Convert.ToInt16(opt);
                        if (selected != -1)
                        {
                            bResult[selected] = true;
                        }
                        selected = -1;
                    }
                }
            }
            return bResult;
        }
        #endregion

        #region Privates
        /// <summary>
        /// Gets the values from nodes beside options (different from beginning of component.
        /// </summary>
        /// <param name="node"></param>
        protected void getRestFromNode(XmlNode node)
        {
            // One counter serves both element names, which works because the constructor passes
            // each section in a separate call; elements beyond dropCount are ignored.
            short optionNo = 0;
            XmlNode subNode;
            for (short i = 0; i < node.ChildNodes.Count; i++)
            {
                subNode = node.ChildNodes[i];
                if (subNode.NodeType == XmlNodeType.Element)
                {
                    switch (subNode.Name)
                    {
                        case "d-answer":
                        case "header":
                            if (subNode.Name == "d-answer")
                            {
                                if (optionNo < dropCount)
                                {
                                    // Answers keep only text, while headers below keep inner XML
                                    // so markup in a header survives.
                                    correctAnswers[optionNo] = subNode.InnerText;
                                    optionNo++;
                                }
                            }
                            else if (subNode.Name == "header")
                            {
                                if (optionNo < dropCount)
                                {
                                    dropHeaderText[optionNo] = subNode.InnerXml;
                                    optionNo++;
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Changes string to short[]
        /// </summary>
        /// <param name="ans">e.g. "1,2,0"</param>
        /// <returns></returns>
        protected short[] getAnswersFromString(string ans)
        {
            // Null or empty input gives an empty array, so callers can loop over the result
            // without a null check.
            if ((ans == null) || (ans.Length == 0))
            {
                return new short[0];
            }
            List<short> result = new List<short>();
            // E.g. "1,2,0" gives {1,2,0}; a part that is not a number makes Convert.ToInt16 throw.
            string[] answers = ans.Split(',');
            foreach (string a in answers)
            {
                result.Add(Convert.ToInt16(a));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Checks if specified value is in array
        /// </summary>
        /// <param name="arr">array where to search</param>
        /// <param name="val">value to check the existence of</param>
        /// <returns>true if 'val' is in 'arr'; false - otherwise</returns>
        protected bool arrayContains(short[] arr, short val)
        {
            bool isContained = false;
            // Scans the whole array without stopping at the first match; arr must not be null.
            foreach (short el in arr)
            {
                if (el == val)
                {
                    isContained = true;
                }
            }
            return isContained;
        }

        /// <summary>
        /// Count drop areas from node content
        /// </summary>
        /// <param name="node">to count from</param>
        protected void countDropAreas(XmlNode node)
        {
            int counter1 = 0;
            int counter2 = 0;
            foreach (XmlNode n in node.ChildNodes)
            {
                switch (n.Name)
                {
                    case "drop-answers":
                        // Counts every child node of the section, and the larger of the two counts
                        // wins; e.g. 2 answer children and 3 header children give dropCount 3.
                        counter1 = n.ChildNodes.Count;
                        continue;
                    case "drop-headers":
                        counter2 = n.ChildNodes.Count;
                        continue;
                }
            }
            dropCount = (short)Math.Max(counter1, counter2);
        }
        #endregion

        /// <summary>
        /// Reverse Engineer.
        /// <para>Method is applied when editing marked fragments of components (like
        /// in editing TextComponent.  </para>
        /// Method stores data of the edited component into the node. This node could 
        /// be added to global XML</summary> 
        /// <param name="srcNode"> from source XML tree</param>
        /// <param name="destNode">node to add XML</param>
        /// <param name="data">data for component elements like z-index</param>
        /// <returns> added node</returns>
        public override XmlNode reverseEngineerTag(XmlNode srcNode, XmlNode destNode,
                                                   AnyComponent.RevEngData data)
        {
            XmlDocumentFragment newNode = data.doc.CreateDocumentFragment();
            // The fragment starts from this component's own markup without options, so its
            // attributes and empty drop sections come from the current field values.
            newNode.InnerXml = this.ToString(false);

            // Option elements are rebuilt from the edited source rather than taken from the
            // fields.
            reverseEngineerOptions(srcNode, newNode.FirstChild, data);

            XmlNode dropAnswers = newNode.FirstChild["drop-answers"];
            // Both sections are emptied and refilled from the edited HTML, in document order, so
            // drop order follows the rows rendered by renderEdit.
            dropAnswers.InnerXml = "";
            reverseEngineerDropsAnswers(srcNode, dropAnswers, data);
            XmlNode dropTexts = newNode.FirstChild["drop-headers"];
            dropTexts.InnerXml = "";
            reverseEngineerDropsHeaders(srcNode, dropTexts, data);

            return destNode.AppendChild(newNode);
        }

        protected void reverseEngineerDropsAnswers(XmlNode srcNode,
                                              XmlNode destNode,
                                              AnyComponent.RevEngData data)
        {
            // Walks the siblings depth-first; a node whose id starts with "drop" becomes one
            // d-answer and is not searched further, and any other node with children is searched
            // recursively.
            XmlNode node = srcNode.FirstChild;
            if (node == null)
            {
                return;
            }
            do
            {
                XmlAttribute attrib = null;
                if (node.Attributes != null)
                {
                    attrib = node.Attributes["id"];
                }
                if ((attrib != null) && (attrib.Value.StartsWith("drop")))
                {
                    XmlNode childNode = data.doc.CreateElement("d-answer");
                    reverseEngineerText(node, childNode, data);
                    destNode.AppendChild(childNode);
                }
                else if (node.HasChildNodes)
                {
                    reverseEngineerDropsAnswers(node, destNode, data);
                }
                node = node.NextSibling;
            }
            while (node != null);
        }

        protected void reverseEngineerDropsHeaders(XmlNode srcNode,
                                              XmlNode destNode,
                                              AnyComponent.RevEngData data)
        {
            // Same walk as for answers, matching ids that start with "header" and creating header
            // elements.
            XmlNode node = srcNode.FirstChild;
            if (node == null)
            {
                return;
            }
            do
            {
                XmlAttribute attrib = null;
                if (node.Attributes != null)
                {
                    attrib = node.Attributes["id"];
                }
                if ((attrib != null) && (attrib.Value.StartsWith("header")))
                {
                    XmlNode childNode = data.doc.CreateElement("header");
                    reverseEngineerText(node, childNode, data);
                    destNode.AppendChild(childNode);
                }
                else if (node.HasChildNodes)
                {
                    reverseEngineerDropsHeaders(node, destNode, data);
                }
                node = node.NextSibling;
            }
            while (node != null);
        }

        protected void reverseEngineerContent(XmlNode srcNode, XmlNode destNode,
                                              AnyComponent.RevEngData data)
        {
            // Same walk, but the text of any node with id "droptext" is written straight into
            // destNode instead of into a new child element.
            XmlNode node = srcNode.FirstChild;
            if (node == null)
            {
                return;
            }
            do
            {
                XmlAttribute attrib = null;
                if (node.Attributes != null)
                {
                    attrib = node.Attributes["id"];
                }
                if ((attrib != null) && (attrib.Value == "droptext"))
                {
                    reverseEngineerText(node, destNode, data);
                }
                else if (node.HasChildNodes)
                {
                    reverseEngineerContent(node, destNode, data);
                }
                node = node.NextSibling;
            }
            while (node != null);
        }
        #region Course Validation
        public override string[] checkDefinition(ItemBody item, List<string> usedMediaFiles)
        {
            // Adds one error for each drop whose correct-answer string is empty, naming the page
            // number and this component's element id.
            List<string> errors = new List<string>(); // podstawowy zapis bledu
            foreach (string s in correctAnswers)
            {
                if (s.Length == 0)
                {
                    errors.Add(string.Format(Txt.get("validator.error.no-correct-answer"), item.pageNum, elementId));
                }
            }
            return errors.ToArray();
        }
        #endregion
    }
}
