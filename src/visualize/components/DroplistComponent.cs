/*
 * Implements a drop-down question item that is read from course XML, written back to it, and
 * rendered as HTML in question, answer, example and edit modes. The option list and the indices of
 * correct options come from OptionsComponent. The XML constructor fills them from attributes and
 * child options, and ToString serialises them back. In question mode the choices go into a hidden
 * footer table, and the current pick goes into a hidden input named from compId, which
 * retrieveAnswer later reads back into answer.Short. An index of -1 means no answer throughout,
 * and checkDefinition reports definitions that lack exactly one correct option or have no options.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Xml;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.visualize.components.framework;
using DORDANOR.visualize.helpers;
using mshtml;

namespace DORDANOR.visualize.components
{
    public class DroplistComponent : OptionsComponent
    {
        public const String TAG = "droplist";

        public DroplistComponent()
            : base()
        {
            // Ids built from compId keep the HTML elements of each instance apart when several
            // appear on one page.
            this.elementId = String.Format("droplist{0}", compId);
            this.tag = DroplistComponent.TAG;
        }

        public DroplistComponent(XmlNode node)
            : this()
        {
            if (node.Attributes != null)
            {
                XmlAttribute att;
                // A correct attribute on the element is the older format and its value is 1-based,
                // so "3" stores index 2. obsolete_correct is set so checkDefinition reports it,
                // and an empty value sets only the flag.
                att = node.Attributes["correct"];
                if (att != null)
                {
                    this.obsolete_correct = true;
                    if (att.Value != "") this.correct.Add((short)((XmlConvert.ToInt16(att.Value))-1));
                }
                att = node.Attributes["example"];
                if (att != null)
                {
                    // XmlConvert.ToBoolean accepts true, false, 1 and 0, and throws on anything
                    // else.
                    this.example = XmlConvert.ToBoolean(att.Value);
                }
                att = node.Attributes["shuffle"];
                if (att != null)
                {
                    this.shuffleAnswers = XmlConvert.ToBoolean(att.Value);
                }
                else
                {
                    // Shuffling is on when the attribute is absent, and ToString likewise writes
                    // shuffle only when it is false.
                    this.shuffleAnswers = true;
                }
            }

            // Options are read from the node even when it has no attributes.
            this.getOptionsFromNode(node);
        }

        /// <param name="correct">correct選択肢インデックスはひとつ前のバージョンで１ベースで保存されていました。０ベースでcorrectを入力してください。</param>
        public DroplistComponent(String[] options, short correct)
            : this()
        {
            // Each option string is parsed as an XML fragment, so markup inside it is kept and
            // malformed markup throws XmlException.
            XmlDocument doc = new XmlDocument();

            XmlDocumentFragment option;
            foreach (string opt in options)
            {
                option = doc.CreateDocumentFragment();
                option.InnerXml = opt;
                this.options.Add(option);
            }

            // correct is stored as given, with no check against the number of options.
            this.correct.Add(correct);
        }

        public override string ToString(Boolean appendOptions)
        {
            StringBuilder strb = new StringBuilder();
            // Backticks stand in for double quotes while the string is built, and all of them are
            // replaced just before it is returned.
            strb.AppendFormat("<{0}", this.tag);

            if (this.example)
                strb.Append(" example=`true`");

            if (!this.shuffleAnswers)
            {
                strb.Append(" shuffle=`false`");
            }

            // Without options the element closes itself. With options, each one whose index is in
            // correct gets correct=`true`, instead of the obsolete correct attribute.
            if (appendOptions)
            {
                strb.AppendLine(">");
                for (short o = 0; o < this.options.Count; o++)
                {
                    strb.Append("<option");
                    if (this.correct.Contains(o)) strb.Append(" correct=`true`");
                    strb.AppendFormat(">{0}", this.options[o].InnerXml);
                    strb.AppendLine("</option>");
                }
                strb.AppendFormat("</{0}>", this.tag);
            }
            else
            {
                strb.Append("/>");
            }
            strb.Replace("`", "\"");
            return strb.ToString();
        }

        public override string GetLectorText()
        {
            string spaceDelimitedResults = String.Empty;
            // Joins the text of every correct option, each preceded by a space, so correct {1}
            // with options red and blue gives " blue".
            for (int i = 0; i < correct.Count; ++i)
            {
                spaceDelimitedResults += ' ' + this.options[correct[i]].InnerText;
            }
            return spaceDelimitedResults;
        }

        protected override void renderQuestion()
        {
            String fileName = host.data.storage.getTempFileRelative("gadgets/droplist.gif");
            String hoverfileName = host.data.storage.getTempFileRelative("gadgets/droplist2.gif");

            String widthTest = "";
            String str;
            // The longest option text sizes the box: it is rendered invisibly when nothing is
            // chosen, and when it is under three characters every row gets extra horizontal
            // padding.
            for (short i = 0; i < this.options.Count; i++)
            {
                str = this.options[i].InnerText;
                if (widthTest.Length < str.Length)
                {
                    widthTest = str;
                }
            }
            if (widthTest.Length < 3)
            {
                str = " style=`padding-left: 8px; padding-right: 8px;`";
            }
            else
            {
                str = "";
            }
            // draft for answers
            StringBuilder answersStr = new StringBuilder();
            answersStr.AppendFormat("<div "
                + "id=`dd{0}_answers` "
                + "style=`display: none`>",
                compId);
            answersStr.AppendFormat("<table cellpadding=`2` cellspacing=`0`>");
            short sequence;
            // createSequenceOrder fills answer.sequenceOrder, which maps display row i to an
            // option index. The cell id and the text both use that option index, so each row keeps
            // its option's identity wherever it is placed.
            createSequenceOrder();
            for (short i = 0; i < options.Count; i++)
            {
                sequence = this.answer.sequenceOrder[i];
                answersStr.AppendFormat("<tr><td id=`dd{0}_a{1}`", compId, sequence);
                answersStr.Append(" onmouseover=`ddHighLight(this);`");
                answersStr.Append(" onmouseout=`ddDownLight(this);`");
                answersStr.AppendFormat(" onclick=`ddSelect(this, 'dd{0}');`", compId);
                answersStr.AppendFormat("{0}>", str);
                answersStr.Append(WebUtility.HtmlEncode(this.options[sequence].InnerText));
                answersStr.Append("</td></tr>");
            }
            answersStr.AppendFormat("</table>");
            answersStr.AppendFormat("</div>");
            // The choice list is hidden and added to the page footer, not placed next to the box.
            host.addFooterHtml(answersStr.ToString());

            // The hidden input carries the current answer index, or -1 for none, and
            // retrieveAnswer reads it back.
            res.AppendFormat(
                "<input id=`dd{0}_res` type=`hidden` value=`{1}`/>"
                , compId
                , getAnswer()
            );
            res.AppendFormat("<span id=`dd{0}` class=`ddBox`", compId);
            // only interactive when not in selectMode
            if (host.mode == Visualizer.MODE.QUESTION)
            {
                // Clicking opens the list only in QUESTION mode, while the hover handlers swap
                // between the two images in every mode.
                res.AppendFormat(" onclick=`ddMouseClick('dd{0}', 'dd{0}_answers', {1})`", compId, Resolutions.getWidth(host.resolution));
            }
            res.AppendFormat(" onmouseover=`ddMouseOverOut('dd{0}_a', '{1}')`", compId, hoverfileName);
            res.AppendFormat(" onmouseout=`ddMouseOverOut('dd{0}_a', '{1}')`", compId, fileName);
            res.Append(">");

            sequence = this.getAnswer();
            // With no answer, the invisible longest text keeps the box as wide as it would be with
            // any answer.
            if (sequence == -1)
            {
                str = "<span style=`visibility: hidden`>" + WebUtility.HtmlEncode(widthTest) + "</span>";
            }
            else
            {
                str = WebUtility.HtmlEncode(this.options[sequence].InnerText);
            }

            res.AppendFormat("<img id=`dd{0}_a` src=`{1}` align=`absbottom`/>", compId, fileName);
            res.AppendFormat("<span id=`dd{0}_f` class=`ddText`>{1}</span>", compId, str);
            res.AppendLine("</span>");

            // SCORM output also registers the first correct index when the page loads.
            if (host.type == Visualizer.TYPE.SCORM)
            {
                this.addSetInteractionCall();
            }
        }

        protected override void renderAnswer()
        {

            // Nothing is rendered when no correct option is defined.
            if (this.correct.Count == 0) { return; }

            short corVal = this.correct[0];

            // Any answer found in correct counts as right, and the text shown is that of the first
            // correct option.
            if (this.correct.Contains(this.getAnswer()))
            {
                res.AppendFormat("<span class=`spFrameGood`>{0}</span>", WebUtility.HtmlEncode(this.options[corVal].InnerText));
                return;
            }

            // A negative answer shows the localized no-answer text in the wrong frame instead of
            // an option's text.
            String answer = (this.getAnswer() >= 0) ? WebUtility.HtmlEncode(this.options[this.getAnswer()].InnerText) : Txt.get("component.info.no-answer", host.data.course.languageSource);

            res.Append("[");
            res.AppendFormat("<span class=`spFrameWrong`>{0}</span>", answer);
            res.Append(" | ");
            res.AppendFormat("<span class=`spFrameCorrect`>{0}</span>", WebUtility.HtmlEncode(this.options[corVal].InnerText));
            res.Append("]");


        }

        protected override Boolean renderExample()
        {
            String fileName = host.data.storage.getTempFileRelative("gadgets/droplist.gif");
            String hoverfileName = host.data.storage.getTempFileRelative("gadgets/droplist2.gif");
            String str;

            StringBuilder answersStr = new StringBuilder();
            answersStr.AppendFormat("<div "
                + "id=`dd{0}_answers` "
                + "style=`display: none`>",
                compId);
            answersStr.AppendFormat("<table cellpadding=`2` cellspacing=`0`>");
            for (short i = 0; i < options.Count; i++)
            {
                answersStr.AppendFormat("<tr><td id=`dd{0}_a{1}`", compId, i);
                // Options appear in stored order without shuffling. The 1 or 0 flag and the class
                // mark the row of the first correct option, so correct must hold at least one
                // index here.
                answersStr.AppendFormat(" onmouseover=`ddHighLightExample(this, {0});`", (i == correct[0] ? 1 : 0));
                answersStr.AppendFormat(" onmouseout=`ddDownLightExample(this, {0});`", (i == correct[0] ? 1 : 0));
                answersStr.AppendFormat(" class=`{0}`", (i == correct[0] ? "ddGoodAnswer" : "ddWrongAnswer"));
                answersStr.Append(">");
                answersStr.Append(WebUtility.HtmlEncode(this.options[i].InnerText));
                answersStr.Append("</td></tr>");
            }
            answersStr.AppendFormat("</table>");
            answersStr.AppendFormat("</div>");
            host.addFooterHtml(answersStr.ToString());

            res.AppendFormat("<span id=`dd{0}` class=`ddBox`", compId);
            // only interactive when not in selectMode
            if (host.mode != Visualizer.MODE.SELECT)
            {
                res.AppendFormat(" onclick=`ddMouseClick('dd{0}', 'dd{0}_answers', {1})`", compId, Resolutions.getWidth(host.resolution));
            }
            res.AppendFormat(" onmouseover=`ddMouseOverOut('dd{0}_a', '{1}')`", compId, hoverfileName);
            res.AppendFormat(" onmouseout=`ddMouseOverOut('dd{0}_a', '{1}')`", compId, fileName);
            res.Append(">");
            str = WebUtility.HtmlEncode(this.options[correct[0]].InnerText);
            res.AppendFormat("<img id=`dd{0}_a` src=`{1}` align=`absbottom`/>", compId, fileName);
            // The box shows the correct option already filled in.
            res.AppendFormat("<span id=`dd{0}_f` class=`ddGoodAnswer`>{1}</span>", compId, str);
            res.AppendLine("</span>");
            return true;
        }

        protected override void renderEdit()
        {
            res.AppendFormat("<select id=`{0}`", this.elementId);
            res.AppendFormat(" ondblclick=`edDblClick('{0}');`", this.elementId);
            res.Append(">");
            // A blank first option leaves nothing preselected, and the real options follow with
            // ids option0, option1 and so on.
            res.Append("<option/>");
            for (short i = 0; i < this.options.Count; i++)
            {           
                string numbId = String.Format("option{0}", i);
                res.AppendFormat("<option id=`{0}`>", numbId);
                res.Append(WebUtility.HtmlEncode(this.options[i].InnerText));
                res.Append("</option>");
            }
            res.Append("</select>");
        }

        private short getAnswer()
        {
            short sequenceIndex = this.answer.Short;
            // SELECT mode always reports -1, so no stored answer appears as chosen while
            // selecting.
            if (this.host.mode == Visualizer.MODE.SELECT)
            {
                sequenceIndex = -1;
            }
            return sequenceIndex;
        }

        private void addSetInteractionCall()
        {
			if(correct.Count == 0) return;
			// The call is skipped when no correct option exists, and only the first correct index
			// is passed.
			host.addOnLoadCall(string.Format("setInteraction(`dd{0}`,`{1}`)",compId,correct[0]));
		}


        public override ComponentAnswer retrieveAnswer(IHTMLDocument3 doc)
        {        	
			// Reads the integer that renderQuestion placed in the hidden input and stores it as
			// the answer's short value.
			int ii = this.getInputElementInt(doc, String.Format("dd{0}_res", compId));            	
			answer.Short = (short)ii;
            return answer;
        }
        #region Definition Check

        public override string[] checkDefinition(ItemBody item, List<string> usedMediaFiles)
        {
            List<string> errorsAndWarnings = new List<string>();
            // Exactly one correct option is required, which matches the rendering methods that use
            // only correct[0].
            if (this.correct.Count != 1)
            {
                errorsAndWarnings.Add(
                    String.Format(Txt.get("validator.error.correctopts"), item.pageNum, this.elementId));
            }
            if (this.options.Count == 0)
            {
                errorsAndWarnings.Add(
                    String.Format(Txt.get("validator.error.nooptions"), item.pageNum, this.elementId));
            }
            // Definitions loaded from the old correct attribute also produce a message, and each
            // message is formatted with the page number and element id.
            if (this.obsolete_correct)
            {
                errorsAndWarnings.Add(
                    String.Format(Txt.get("validator.error.obsolete-correct"), item.pageNum, this.elementId));
            }

            return errorsAndWarnings.ToArray();
        }

        #endregion
    }
}
