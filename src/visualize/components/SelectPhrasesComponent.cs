/*
 * Turns a list of option phrases into a click-to-select exercise and writes its HTML for question,
 * answer and edit views, plus its XML form. Options come from the XML node through the base class,
 * and the selected set travels as a bit mask: bit i stands for option i. In the question view the
 * mask is written into a hidden input, and the page's phClick handler gets each link.
 * retrieveAnswer reads that input back into answer.List, and checkDefinition limits the option
 * count so every index fits in the mask.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using mshtml;

using AxSHDocVw;

using DORDANOR.data.course.items;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.visualize.components {
	public class SelectPhrasesComponent: OptionsComponent {
		public const string TAG = "select-phrases";

		public bool strikeThrough;
		public bool fullPhrases;
		#region Constructor
		public SelectPhrasesComponent(): base() {
			this.elementId = string.Format("phrases{0}", compId);
			this.tag = TAG;

			this.strikeThrough = false;
			this.fullPhrases = false;
		}

		/// <summary>
		/// A missing attribute keeps the default false, and values are compared case-insensitively,
		/// so "StrikeThrough" also turns strikeThrough on.
		/// </summary>
		public SelectPhrasesComponent(XmlNode node): this() {
			if (node.Attributes != null) {
				XmlAttribute attr = node.Attributes["mode"];
				if (attr != null) {
					strikeThrough = attr.Value.ToLower().Equals("strikethrough");
				}

				attr = node.Attributes["full-phrases"];
				if (attr != null) {
					fullPhrases = attr.Value.ToLower().Equals("true");
				}
			}

			getOptionsFromNode(node);
		}
		#endregion

		#region Publics
		public override string ToString(bool appendOptions) {
			StringBuilder res = new StringBuilder();
			res.AppendFormat("<{0}", tag);
			if (strikeThrough) {
				res.Append(" mode=`strikethrough`");
			}

			if (fullPhrases) {
				res.Append(" full-phrases=`true`");
			}

			if (appendOptions) {
				res.AppendLine(">");
				for (short i = 0; i < options.Count; i++) {
					res.Append("<option");
					if (correct.Contains(i)) {
						res.Append(" correct=`true`");
					}
					res.AppendFormat(">{0}", options[i].InnerXml);
					res.AppendLine("</option>");
				}
				res.AppendFormat("</{0}>", tag);
			} else {
				res.Append("/>");
			}
			// The markup is built with backticks so it needs no escaped quotes, and this swaps
			// them all for double quotes at the end.
			res.Replace("`", "\"");
			return res.ToString();
		}

		public override string GetLectorText() {
			string lectorText = string.Empty;
			for (int i = 0; i < options.Count; i++) {
				// Each option's text is followed by one space, so options "a" and "b" give "a b ";
				// with no options the result is empty.
				lectorText += options[i].InnerText + ' ';
			}
			return lectorText;
		}
		#endregion

		#region Privates
		protected override void renderQuestion() {
			string clickId;
			string correctStyle;
			int off;
			int existed = 0;
			StringBuilder opt = new StringBuilder();

			// Only the question view starts from the saved answer; other modes start with no
			// phrase marked.
			if (host.mode == Visualizer.MODE.QUESTION) {
				foreach (short i in answer.List) {
					// For example, if answers 0 and 2 are selected, existed is 1 + 4 = 5.
					existed |= 1 << i;
				}
			}

			res.AppendFormat("<input id=`ph{0}` type=`hidden` value=`{1}`/>", compId, existed);
			res.Append("<span class=`phPhrase`>");
			for (short i = 0; i < options.Count; i++) {
				off = 1 << i;
				clickId = string.Format("ph{0}_{1}", compId, i);

				if (i > 0) {
					res.Append(" ");
				}

				opt.Length = 0;
				host.renderComponents(options[i], opt);
				// These calls must run in order: cutPrefix writes leading punctuation before the
				// link, and cutSuffix later writes the phrase body inside it.
				cutPrefix(opt);

				correctStyle = strikeThrough ? "line-through" : "underline";

				res.AppendFormat("<a href=`#` id=`{0}` class=`phPhrase`", clickId);
				// In SELECT mode the links get no click handler, so the phrase cannot be toggled
				// there.
				if (host.mode != Visualizer.MODE.SELECT) {
					res.AppendFormat(" onclick=`phClick('{0}', '{1}'); return false;`", clickId, correctStyle);
				}

				if ((off & existed) > 0) {
					res.AppendFormat(" style=`text-decoration: {0}`", correctStyle);
				}
				res.AppendFormat(">");
				cutSuffix(opt);
				res.AppendFormat("</a>");
				if (!fullPhrases) {
					// Whatever cutSuffix left, such as a trailing comma, goes after the closing
					// tag so it is not underlined; in full-phrase mode nothing is left.
					res.Append(opt);
				}
				if (i + 1 < options.Count) {
					res.AppendLine();
				}
			}
			res.Append("</span>");

			if (host.type == Visualizer.TYPE.SCORM) {
				addSetInteractionCall();
			}
		}

		protected override void renderAnswer() {
			int existed = 0;
			foreach (short i in answer.List) {
				existed |= 1 << i;
			}

			res.AppendFormat("<input id=`ph{0}` type=`hidden` value=`{1}`/>", compId, existed);
			res.Append("<span class=`phPhrase`>");
				string clazz;
				string correctStyle;
				StringBuilder opt = new StringBuilder();

				for (short i = 0; i < options.Count; i++) {
					if (i > 0) {
						res.Append(" ");
					}

					opt.Length = 0;
					host.renderComponents(options[i], opt);
					cutPrefix(opt);

					correctStyle = strikeThrough ? "line-through" : "underline";
					res.Append("<span");
					// Options marked GOOD or WRONG get their own class; any other result keeps the
					// plain phPhrase look.
					switch (getOptionResult(i)) {
						case RESULT.GOOD:
							clazz = "phGoodAnswer";
							break;
						case RESULT.WRONG:
							clazz = "phWrongAnswer";
							break;
						default:
							clazz = "phPhrase";
							break;
					}
					res.AppendFormat(" class=`{0}`", clazz);

					if (answer.List.Contains(i)) {
						res.AppendFormat(" style=`text-decoration: {0};`", correctStyle);
					}
					res.AppendFormat(">");
					cutSuffix(opt);
					res.AppendFormat("</span>");
					if (!fullPhrases) {
						res.Append(opt);
					}
					if (i + 1 < options.Count) {
						res.AppendLine();
					}
				}
			res.Append("</span>");
		}

		protected override void renderEdit() {
			res.AppendFormat("<table cellpadding=`2` cellspacing=`2` id=`{0}`", elementId);
			res.AppendFormat(" ondblclick=`edDblClick('{0}');`", elementId);
			res.AppendFormat(" contentEditable=`false`>", "");
			res.AppendLine();
				string optionId;
				for (short i = 0; i < options.Count; i++) {
					optionId = string.Format("option{0}", i);
					res.Append("<tr>");
						res.Append("<td");
						res.AppendFormat(" id=`{0}` class=`phPhrase` style=`", optionId);
							res.Append(" vertical-align: middle;");
							res.AppendFormat(" border: 1px dashed {0};`>", "#A0A0A0");
								// Option content is rendered straight into res without the prefix
								// and suffix trimming used by the other views.
								host.renderComponents(options[i], res);
							res.Append("</td>");
						res.AppendLine();
					res.Append("</tr>");
				}
			res.AppendLine("</table>");
			res.AppendLine();
		}

		protected void cutPrefix(StringBuilder opt) {
			if (!fullPhrases) {
				for (int i = 0; i < opt.Length; i++) {
					// Copies everything before the first letter, digit or tag into res and drops
					// it from opt; for ", word" this moves ", " and leaves "word". If no such
					// character is found, nothing moves.
					if (char.IsLetterOrDigit(opt[i]) || opt[i] == '<') {
						res.Append(opt.ToString(), 0, i);
						opt.Remove(0, i);
						break;
					}
				}
			}
		}

		protected void cutSuffix(StringBuilder opt) {
			if (!fullPhrases) {
				for (int i = opt.Length; i > 0; i--) {
					// Scans backwards for the last letter, digit or '>' and moves everything up to
					// it into res, so "word." puts "word" inside the element and leaves "." in
					// opt.
					if (char.IsLetterOrDigit(opt[i - 1]) || opt[i - 1] == '>') {
						res.Append(opt.ToString(), 0, i);
						opt.Remove(0, i);
						break;
					}
				}
			} else {
				res.Append(opt);
			}
		}

		#region SCORM
		private void addSetInteractionCall() {
			int correctSet = 0;

			for (short i = 0; i < options.Count; i++) {
				if (correct.Contains(i)) {
					// With correct options 1 and 3 the mask is 2 + 8 = 10, passed as
					// setInteraction(`ph<compId>`,`10`).
					correctSet |= 1 << i;
				} else {
					correctSet &= ~(1 << i);
				}
			}

			host.addOnLoadCall(string.Format("setInteraction(`ph{0}`,`{1}`)", compId, correctSet));
		}
		#endregion
		#endregion		

		#region Retrieve


		#region SelectPhrases
		public override ComponentAnswer retrieveAnswer(IHTMLDocument3 doc) {
			int existed = getInputElementInt(doc, string.Format("ph{0}", this.compId));

			answer.List.Clear();
			if (existed != -1) {
				// Only bits 0 to 30 are read, which matches the validator's limit of 30 options. A
				// result of -1 leaves the list empty.
				for (short i = 0; i < 31; i++) {
					if ((existed & (1 << i)) > 0) {
						answer.List.Add(i);
					}
				}
			}

			return answer;
		}
		#endregion

		#region SelectPhrasesValidator
		public override string[] checkDefinition(ItemBody item, List<string> usedMediaFiles) {
			List<string> errors = new List<string>();

			if (options.Count > 30) {
				errors.Add(string.Format(data.Txt.get("validator.error.too-many-options"), item.pageNum, elementId));
			}

			return errors.ToArray();
		}
		#endregion
		#endregion
	}
}
