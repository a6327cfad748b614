/*
 * Builds the HTML of a vocabulary exercise in which the learner types a phrase shown only by its
 * translation. Each render method clears the buf inherited from the base class, appends the parts
 * that the subtype's flags turn on, and returns its text, so each call's output stands alone. The
 * question holds an optional picture, the translation, an optional part of speech and a spellpad
 * whose correct answers come from the phrase. The answer holds the definition, extras and
 * examples.
 */
using System;
using System.Collections.Generic;
using DORDANOR.visualize.components;
using DORDANOR.data.course.items;
using DORDANOR.controllers.interfaces;

namespace DORDANOR.visualize.subtypes
{
    /// <summary>
    /// spell the phrase from its translation
    /// </summary>
    class Subtype5Exercise : AnySubtypeExerscise
    {
        public Subtype5Exercise(Subtype subtype, ICourseData data) : base(subtype, data) { }

        public override string renderQuestion()
        {
            // Clearing buf first keeps an earlier render's HTML out of this one.
            buf.Length = 0;

            if (isGfx)
            {
                renderGfx("b", 1024);
            }

            // The translation is shown in place of the phrase, which is to be typed below it.
            if (renderPhraseTranslation(true, true, false))
            {
                buf.Append("<br/><br/>");
            }

            if (isPos)
            {
                renderPartOfSpeech(true, true, false);
                buf.Append(' ');
            }

            renderPhraseSpellpad();

            return buf.ToString();
        }

        public override string renderAnswer()
        {
            buf.Length = 0;

            if (isDefText)
            {
                renderDefinitionText(false, false);
                buf.Append("<br/>");
            }

            if (isExtras)
            {
                renderSynonyms(true);
                renderPlural(true);
                renderNegativeForms(true);
            }

            if (isAdditionalExamples)
            {
                buf.Append("<br/>");
                // Example translations are shown when either the default or the on-mouse
                // translation flag is set.
                renderAdditionalExamples(isDefaultTran || isOnMouseTran);
            }

            if (isExtras)
            {
                renderCollocations(true);
            }

            return buf.ToString();
        }

        /// <summary>
        /// Every comma-separated spelling of the phrase, with its alternate spellings, is accepted.
        /// </summary>
        private void renderPhraseSpellpad()
        {
            ItemPart part = itemParts.GetPart(PART_NAME.PHRASE, PART_TYPE.TEXT);
            if (part == null) return;

            List<string> correct = new List<string>();
            // For example, the phrase "colour, color" yields "colour" and "color", each followed
            // by its alternate spellings. RemoveEmptyEntries drops the empty piece a trailing
            // comma would leave.
            foreach (string w in part.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                correct.Add(w.Trim());
                correct.AddRange(getAlternateSpelling(w.Trim()));
            }
            // No spellpad is added when the phrase is empty or holds only commas.
            if (correct.Count == 0) return;

            SpellpadComponent sp = new SpellpadComponent();
            sp.correct = correct.ToArray();
            // The spellpad is appended as its component markup from ToString, not as rendered
            // HTML.
            buf.AppendLine(sp.ToString());
        }
    }
}
