/*
 * Builds an exercise's question and answer as markup strings in the shared buffer buf, which each
 * render method empties first. The question holds an optional picture, a spelling input whose
 * accepted answers come from the phrase's comma-separated alternative text or else its plain text,
 * then an optional definition tip and synonyms. The answer adds extras, additional examples and
 * collocations as flags allow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORDANOR.visualize.components;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.controllers.interfaces;

namespace DORDANOR.visualize.subtypes {
	class Subtype6Exercise : AnySubtypeExerscise {
		public Subtype6Exercise(Subtype subtype, ICourseData data) : base(subtype, data) { }
		public override string renderQuestion() {
			// Clearing the buffer keeps earlier calls' markup out of this result.
			buf.Length = 0;
			if (isGfx)
				renderGfx("b", 1024);
			renderPhraseSpellpad();
			if (isDefText) {
				buf.Append("<br/><br/>");
				renderDefinitionTip();
			}
			if (isExtras) {
				buf.Append("<br/>");
				renderSynonyms(true);
			}
			return buf.ToString();
		}
		public override string renderAnswer() {
			buf.Length = 0;
			if (isExtras) {
				renderPlural(true);
				renderNegativeForms(true);
			}
			if (isAdditionalExamples) {
				if (isExtras) {
					// Separates the plural and negative forms above from the examples.
					buf.Append("<br/>");
				}
				renderAdditionalExamples(isDefaultTran || isOnMouseTran);
			}
			if (isExtras) {
				renderCollocations(true);
			}
			return buf.ToString();
		}
		private void renderPhraseSpellpad() {
			List<string> correct = new List<string>();
			ItemPart part = itemParts.GetPart(PART_NAME.PHRASE, PART_TYPE.ALT_TEXT);
			// For "house, home ,," this yields "house" and "home", with blank entries dropped.
			if (part != null) correct.AddRange(part.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0));
			// If ALT_TEXT doesn't exist, use TEXT part
			if (correct.Count == 0) {
				part = itemParts.GetPart(PART_NAME.PHRASE, PART_TYPE.TEXT);
				if (part != null) {
					foreach (string w in part.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) {
						correct.Add(w.Trim());
					}
				}
			}
			// With no accepted answer, no spelling input is rendered.
			if (correct.Count == 0) return;
			SpellpadComponent sp = new SpellpadComponent();
			sp.correct = correct.ToArray();
			// Prefills the first letter of the first answer, so "house, home" gives "h".
			sp.defValue = correct[0][0].ToString();
			buf.AppendLine(sp.ToString());
		}
		private void renderDefinitionTip() {
			ItemPart part = itemParts.GetPart(PART_NAME.DEFINITION, PART_TYPE.TEXT);
			// Without a definition text part, nothing is appended.
			if (part != null) {
				string name = getTipNationalName();
				string text = prepareTipText(part.Value);
				TranslationComponent tr = new TranslationComponent(bold(name), text);
				buf.AppendLine(tr.ToString());
			}
		}
	}
}
