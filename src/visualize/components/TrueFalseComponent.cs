/*
 * Models a true/false question whose settings come from XML attributes and are written back as a
 * self-closing XML element by ToString. The default constructor sets the defaults, and the XML
 * constructor runs it first, then overwrites only the attributes that are present. The render
 * methods append HTML to the shared res buffer. In question mode, a hidden input tf{compId} holds
 * the learner's choice: -1, 0 or 1. retrieveAnswer reads that input back into answer.Short, and
 * checkAnswer compares it with correct to give a score of 0 or 100.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;
using DORDANOR.visualize.components.framework;
using DORDANOR.data;
using DORDANOR.data.course.items;

namespace DORDANOR.visualize.components
{
	public class TrueFalseComponent : AnyComponent
	{
		public const string TAG = "true-false";

		// true/false
		public string trueText;
		public string falseText;

		// is true or false correct?
		public short correct; // 0/1

		/// <summary>
		/// if true displays true and false labels.
		/// </summary>
		public bool displayLabels;

		/// <summary>
		/// Constructor that sets default values
		/// </summary>
		public TrueFalseComponent()
			: base()
		{
			this.elementId = String.Format("truefalse{0}", compId);
			this.tag = TAG;

			// Labels come from the Txt lookup and are hidden by default; correct starts at 1, so
			// the first option (value 1) is the right one until XML says otherwise.
			this.trueText = Txt.get("component.info.true");
			this.falseText = Txt.get("component.info.false");
			this.displayLabels = false;
			this.correct = 1;
		}
		/// <summary>
		/// Xml deserialization constructor
		/// </summary>
		public TrueFalseComponent(System.Xml.XmlNode node)
			: this()
		{
			// load attributes
			if (node.Attributes != null)
			{
				System.Xml.XmlAttribute a;

				a = node.Attributes["true"];
				if (a != null) this.trueText = a.Value;

				a = node.Attributes["false"];
				if (a != null) this.falseText = a.Value;

				a = node.Attributes["correct"];
				// XmlConvert.ToBoolean accepts "true", "false", "1" and "0", and throws
				// FormatException on anything else, which aborts the load; true is stored as 1 and
				// false as 0.
				if (a != null) this.correct = (short)(System.Xml.XmlConvert.ToBoolean(a.Value) ? 1 : 0);

				a = node.Attributes["labels"];
				if (a != null) this.displayLabels = (System.Xml.XmlConvert.ToBoolean(a.Value));

				a = node.Attributes["example"];
				if (a != null) this.example = (System.Xml.XmlConvert.ToBoolean(a.Value));
			}
		}

		/// <summary>
		/// Xml serialization
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("<{0}", tag);

			if (this.trueText != null)
			{
				sb.AppendFormat(" true=`{0}`", escapeString(this.trueText));
			}
			if (this.falseText != null)
			{
				sb.AppendFormat(" false=`{0}`", escapeString(this.falseText));
			}

			// Written as a boolean through correct > 0: 1 gives "true" and 0 gives "false", which
			// the XML constructor turns back into 1 and 0.
			sb.AppendFormat(" correct=`{0}`", System.Xml.XmlConvert.ToString(this.correct > 0));

			if (this.displayLabels)
			{
				sb.Append(" labels=`true`");
			}
			if (example)
			{
				sb.Append(" example=`true`");
			}
			sb.Append("/>");

			// Attribute delimiters are built as backticks and become double quotes only at this
			// final step.
			sb.Replace("`", "\"");
			return sb.ToString();
		}
		public override string GetLectorText()
		{
			return " ";
		}

		protected override void renderQuestion()
		{
			string urlTrueFalse = host.data.storage.getTempFileRelative("gadgets/truefalse.gif");

			// -1 means no choice; it stays -1 in SELECT mode, or when the stored answer is neither
			// 0 nor 1.
			short answerValue = -1;

			if (host.mode != Visualizer.MODE.SELECT)
			{
				if (answer.Short == 0)
				{
					answerValue = 0;
				}
				else
					if (answer.Short == 1)
					{
						answerValue = 1;
					}
			}

			// retrieveAnswer reads this input back by the same "tf{compId}" id, so the two id
			// formats must stay identical.
			res.AppendFormat("<input id=`tf{0}` type=`hidden` value=`{1}`/>", compId, answerValue);

			res.Append("<table cellpadding=`5` cellspacing=`0` class=`tfTrueFalse`><tr><td>");
			if (displayLabels)
			{
				res.AppendFormat("{0}</td><td>", escapeString(trueText));
			}
			res.AppendFormat("<div id=`tf{0}_1` class=`tfTrueFalse`", compId);
			// The selected option shows the sprite shifted by -38px; with answerValue 1, div _1
			// gets -38 and div _0 gets 0.
			res.AppendFormat(" style=`background-image: url({0}); background-position: {1}px;`", urlTrueFalse, (answerValue == 1 ? "-38" : "0"));
			res.AppendFormat(" onMouseOver=`tfOnMouseOver('tf{0}_1');` onmouseout=`tfOnMouseOut('tf{0}_1');`", compId);
			// In SELECT mode only the hover handlers are attached, so clicking cannot change the
			// choice.
			if (host.mode != Visualizer.MODE.SELECT)
			{
				res.AppendFormat(" onClick=`tfOnClick('tf{0}_1');`", compId);
			}
			res.Append("></div>");

			res.Append("</td><td>");

			res.AppendFormat("<div id=`tf{0}_0` class=`tfTrueFalse`", compId);
			res.AppendFormat(" style=`background-image: url({0}); background-position: {1}px;`", urlTrueFalse, (answerValue == 0 ? "-38" : "0"));
			res.AppendFormat(" onMouseOver=`tfOnMouseOver('tf{0}_0');` onmouseout=`tfOnMouseOut('tf{0}_0');`", compId);
			if (host.mode != Visualizer.MODE.SELECT)
			{
				res.AppendFormat(" onClick=`tfOnClick('tf{0}_0');`", compId);
			}
			res.Append("></div>");

			if (displayLabels)
			{
				res.AppendFormat("</td><td>{0}", escapeString(falseText));
			}
			res.Append("</td></tr></table>");

			if (host.type == Visualizer.TYPE.SCORM)
			{
				addSetInteractionCall();
			}
		}
		protected override void renderAnswer()
		{
			string classFalse = "tfFalse";
			string classTrue = "tfTrue";
			string classCorrect = "tfCorrect";
			string classDefault = "tfTrueFalse";
			string urlTrueFalse = host.data.storage.getTempFileRelative("gadgets/truefalse.gif");

			// Both options start from the key alone: the correct option gets tfCorrect and the
			// other gets tfTrueFalse; the learner's pick may then override one of them.
			string classTrueAnswer = (correct == 0 ? classCorrect : classDefault);
			string classFalseAnswer = (correct == 1 ? classCorrect : classDefault);

			// With correct 1 and answer 1, the first cell becomes tfTrue and the second stays
			// default. With answer 0, the second becomes tfFalse and the first keeps tfCorrect to
			// show the right option. Any other value, such as -1, leaves the initial classes.
			switch (answer.Short)
			{
				case 0:
					if (correct == 0) // correct
					{
						classTrueAnswer = classTrue;
					}
					else
					{
						classTrueAnswer = classFalse;
					}
					break;
				case 1:
					if (correct == 1) // correct
					{
						classFalseAnswer = classTrue;
					}
					else
					{
						classFalseAnswer = classFalse;
					}
					break;
			}

			res.Append("<table cellpadding=`5` cellspacing=`0` class=`tfTrueFalse`><tr><td>");
			if (displayLabels)
			{
				res.AppendFormat("{0}</td><td>", escapeString(trueText));
			}
			// The first cell is the value-1 option, matching div tf{compId}_1 in renderQuestion,
			// so it takes classFalseAnswer.
			res.AppendFormat("<div class=`{0}` style=`background-image: url({1});`></div>", classFalseAnswer, urlTrueFalse);
			res.Append("</td><td>");
			res.AppendFormat("<div class=`{0}` style=`background-image: url({1});`></div>", classTrueAnswer, urlTrueFalse);
			if (displayLabels)
			{
				res.AppendFormat("</td><td>{0}", escapeString(falseText));
			}
			res.Append("</td></tr></table>");
		}
		protected override bool renderExample()
		{
			string classTrue = "tfTrue";
			string classDefault = "tfTrueFalse";
			string urlTrueFalse = host.data.storage.getTempFileRelative("gadgets/truefalse.gif");

			res.Append("<table cellpadding=`5` cellspacing=`0` class=`tfTrueFalse`><tr><td>");
			if (displayLabels)
			{
				res.AppendFormat("{0}</td><td>", escapeString(trueText));
			}
			// Only the correct option is marked tfTrue; with correct 1 that is the first cell.
			res.AppendFormat("<div class=`{0}` style=`background-image: url({1});`></div>", (correct == 1 ? classTrue : classDefault), urlTrueFalse);
			res.Append("</td><td>");
			res.AppendFormat("<div class=`{0}` style=`background-image: url({1});`></div>", (correct == 0 ? classTrue : classDefault), urlTrueFalse);
			if (displayLabels)
			{
				res.AppendFormat("</td><td>{0}", escapeString(falseText));
			}
			res.Append("</td></tr></table>");
			return true;
		}
		protected override void renderEdit()
		{
			res.AppendFormat("<img id=`{0}` src=`{1}`", elementId, host.data.storage.getTempFileRelative("gadgets/tfempty.gif"));
			res.AppendFormat(" ondblclick=`edDblClick('{0}');` />", elementId);
		}

		private void addSetInteractionCall()
		{
			// Registered as an on-load call, passing the hidden input id and the correct value 0
			// or 1.
			host.addOnLoadCall(string.Format("setInteraction(`tf{0}`,`{1}`)", compId, correct));
		}

		public override ComponentAnswer retrieveAnswer(mshtml.IHTMLDocument3 doc)
		{
			// The value is cast to short; it is -1 if the learner never clicked, since that is
			// what renderQuestion writes when there is no stored answer.
			int result = getInputElementInt(doc, String.Format("tf{0}", compId));
			answer.Short = (short)result;

			return this.answer;
		}

		public override void setAnswerFirstCorrect()
		{
			// After this call, checkAnswer returns 100 (or 100 anyway for an example).
			this.answer.Short = this.correct;
		}

		public override byte checkAnswer()
		{
			// Example components score full marks whatever the answer.
			if (example)
			{
				return 100;
			}
			// An unanswered -1 never equals 0 or 1, so it scores 0.
			return (byte)(this.answer.Short == this.correct ? 100 : 0);
		}

		public override bool FindText(string pattern, RegexOptions opts)
		{
			// The pattern is a regular expression, not literal text; a match in either label
			// counts.
			if (Regex.IsMatch(this.trueText, pattern, opts))
			{
				return true;
			}
			if (Regex.IsMatch(this.falseText, pattern, opts))
			{
				return true;
			}

			return false;
		}

		public override string[] checkDefinition(ItemBody item, List<string> usedMediaFiles)
		{
			// No definition errors are reported for this component.
			return new string[0];
		}
	}
}
