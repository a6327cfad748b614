/*
 * Renders the exercise where the learner types the bracketed words. The question shows an optional
 * image, keyword translation, part of speech and definition, then example 0 with each bracketed
 * phrase turned into a spellpad input. The answer shows the example's translation and extra word
 * forms. Both render methods clear the shared base buffer first and return its contents, so each
 * call produces only its own markup.
 */
using System;
using System.Collections.Generic;

using DORDANOR.visualize.components;
using DORDANOR.data.course;
using DORDANOR.controllers.interfaces;
using DORDANOR.data.course.items;
using DORDANOR.data.template.areas;

namespace DORDANOR.visualize.subtypes
{
    /// <summary>
    /// Subtype:
    /// type the bracketed phrases of the example sentence
    /// 
    /// Render:
    /// question: 
    /// - image
    /// - keyword translation
    /// - part of speech
    /// - definition text
    /// - example with spellpads in place of the bracketed phrases
    /// - synonyms
    /// 
    /// answer:
    /// - translation of the example
    /// - plural, negative forms and collocations
    /// </summary>
    class Subtype2Exercise : AnySubtypeExerscise
    {
        public Subtype2Exercise(Subtype subtype, ICourseData data) : base(subtype, data) {}
               
        public override string renderQuestion()
        {
            buf.Length = 0;

            if (isGfx)
            {
                renderGfx("b", 1024);
            }

            if (isKeyword && isDefaultTran)
            {               
                if (renderPhraseTranslation(true, true, false)) // keyword translations
                {
                    buf.Append("<br/><br/>");
                }
            }

            if (isPos)
            {
                renderPartOfSpeech(true, true, false);
                buf.Append(' ');
            }
            
            // definition text
            if (isDefText)
            {
                // The definition gets mouse-over phrase translations when the keyword is hidden or
                // the mouse-over translation part is enabled.
                renderDefinitionText(true, !isKeyword || isOnMouseTran);
                buf.Append("<br/><br/>");
            }

            renderSpellpadExample();

            // extras
            if (isExtras)
            {
                buf.Append("<br/>");
                renderSynonyms(true);
            }

            return buf.ToString();
        }

        public override string renderAnswer()
        {
            buf.Length = 0;

            // exercise example translation
            if (isDefaultTran || isOnMouseTran)
            {
                // Uses example 0, the same one the question turns into spellpads, and the
                // translation autoshows only when default translations are on. Because buf was
                // just cleared, a non-zero length here means something was rendered, so the <br/>
                // never appears on its own.
                renderTranslatedExample(isDefaultTran, 0);

                if (buf.Length > 0)
                {
                    buf.Append("<br/>");
                }
            }

            // extras
            if (isExtras)
            {
                renderPlural(true);
                renderNegativeForms(true);
                renderCollocations(true);
            }

            return buf.ToString();
        }

        /// <summary>
        /// Each bracket match in example 0 becomes a spellpad. Its correct answers are the phrase
        /// plus its alternate spellings, and its default value is the phrase's first letter: "I
        /// [ran] home" gives answers {"ran"} and default "r". Matches come from the original
        /// string, and Replace swaps every copy of the same bracketed text at once.
        /// </summary>
        private void renderSpellpadExample()
        {
            ItemPart exPart = itemParts.GetPart(0, PART_NAME.EXAMPLE, PART_TYPE.TEXT);
            string text = exPart != null ? exPart.Value : string.Empty;

            if (text != string.Empty)
            {
                System.Text.RegularExpressions.Match currMatch = System.Text.RegularExpressions.Regex.Match(text, @"\[(.*?)\]+");
                while (currMatch.Success)
                {
                    string phrase = currMatch.Groups[1].Value;

                    List<string> correct = new List<string>();
                    correct.Add(phrase);
                    correct.AddRange(getAlternateSpelling(phrase));

                    SpellpadComponent c = new SpellpadComponent();
                    c.correct = correct.ToArray();
                    c.defValue = correct[0][0].ToString();

                    text = text.Replace(currMatch.Value, c.ToString());
                    currMatch = currMatch.NextMatch();
                }

                buf.Append(example2nbsp(text));
            }
        }
    }
}
