/*
 * Builds the question and answer HTML for one exercise subtype in the base class's shared buffer.
 * Each render method clears that buffer first. The question gets the optional graphic,
 * translation, part of speech, definition, the example with drop-down gaps, and synonyms. The
 * answer gets the translated example and the extras.
 */
using System;
using System.Text.RegularExpressions;
using DORDANOR.data.course.items;
using DORDANOR.visualize.components;

namespace DORDANOR.visualize.subtypes
{
    class Subtype3Exercise : AnySubtypeExerscise
    {
        public Subtype3Exercise(Subtype subtype, DORDANOR.controllers.interfaces.ICourseData data)
            : base(subtype, data)
        {
            
        }

        public override String renderQuestion()
        {
            // The buffer is shared by both render methods, so it is cleared here to keep earlier
            // output out of this result.
            buf.Length = 0;

            if (isGfx)
            {
                renderGfx("b", 1024);
            }

            if (isKeyword && isDefaultTran)
            {
                // The break is added only when a translation was actually rendered, so a missing
                // translation leaves no blank lines.
                if (renderPhraseTranslation(true, true, false))
                {
                    buf.Append("<br/><br/>");
                }
            }

            if (isPos)
            {
                renderPartOfSpeech(true, true, false);
                buf.Append(' ');
            }

            if (isDefText)
            {
                renderDefinitionText(true, !isKeyword || isOnMouseTran);
                buf.Append("<br/><br/>");
            }

            renderDroplistExample();

            if (isExtras)
            {
                buf.Append("<br/>");
                renderSynonyms(true);
            }

            return buf.ToString();
        }

        public override String renderAnswer()
        {
            buf.Length = 0;

            if (isDefaultTran || isOnMouseTran)
            {
                renderTranslatedExample(isDefaultTran, 0); 

                // The separator follows only when the translated example wrote something.
                if (buf.Length > 0)
                {
                     buf.Append("<br/>");
                }
            }

            if (isExtras)
            {
                
                renderPlural(true);
                renderNegativeForms(true);
                renderCollocations(true);
            }

            return buf.ToString();
        }

        private void renderDroplistExample()
        {
            ItemPart examplePart = itemParts.GetPart(0, PART_NAME.EXAMPLE, PART_TYPE.TEXT);
            ItemPart optionsPart = itemParts.GetPart(0, PART_NAME.EXAMPLE, PART_TYPE.DROP_LIST_OPTIONS);
            if (examplePart != null && optionsPart != null)
            {
                string example = examplePart.Value;
                // Options are split on semicolons and empty entries are dropped, so "a;;b" yields
                // two options.
                string[] options = optionsPart.Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (options.Length == 0)
                {
                    options = new string[1];
                }
                // Each bracketed gap is matched lazily, so "I [go] to [school]" gives the gaps
                // "go" and "school" separately. Replace swaps every copy of that same gap text for
                // the drop-down markup.
                for (Match match = Regex.Match(example, "\\[(.*?)\\]+"); match.Success; match = match.NextMatch())
                {
                    // The gap's own text overwrites slot 0 of the shared options array, which
                    // holds at least one slot even when the options string yields no entries.
                    options[0] = match.Groups[1].Value;
                    DroplistComponent droplist = new DroplistComponent(options, 0);
                    example = example.Replace(match.Value, droplist.ToString());
                }
                buf.Append(example2nbsp(example));
            }
        }
    }
}
