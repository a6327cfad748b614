/*
 * Builds the HTML for one exercise type as two strings: a question with optional graphic, keyword,
 * part of speech and a radio list of definitions, and an answer holding only synonyms. Both render
 * methods write into the shared buffer from the base class and return its contents.
 */
using DORDANOR.controllers.interfaces;
using System.Collections.Generic;
using System.Linq;

using DORDANOR.data.course.items;
using DORDANOR.visualize.components;

namespace DORDANOR.visualize.subtypes
{
    /// <summary>
    /// radio buttons with definitions
    /// </summary>
    class Subtype4Exercise:AnySubtypeExerscise
    {
        public Subtype4Exercise(Subtype subtype,ICourseData data) : base(subtype,data) 
        { 
        }

        public override string renderQuestion()
        {
            // Clearing the shared buffer keeps text from an earlier render call out of this
            // result.
            buf.Length = 0;

            if (isGfx)
            {
                renderGfx("b", 1024);
            }

            if (isKeyword)
            {				
                if(isDefaultTran || isOnMouseTran)
                {
                    renderPhraseTranslation(isOnMouseTran, false, true);
                }
                else
                {
                    renderPhraseText(false, true);
                }                
            }            

            if (isPos)
            {
                renderPartOfSpeech(true, false, true);
            }

            // The break is written only when a keyword was shown, so the definitions then start on
            // a new line.
            if (isKeyword) 
            {
                buf.Append("<br/>");
            }

            renderRadioDefinitions();

            return buf.ToString();
        }

        public override string renderAnswer()
        {
            buf.Length = 0;

            if (isExtras)
            {
                renderSynonyms(false);
            }

            return buf.ToString();
        }

        private void renderRadioDefinitions()
        {            
            List<string> radioItems = new List<string>();
            ItemPart p;

            // Definition slots 1 to 5 are read in order, and a missing slot is skipped instead of
            // ending the loop, so slots 1 and 3 give a two-item list.
            for (int i = 1; i <= 5; i++)
            {
                p = itemParts.GetPart(i, PART_NAME.DEFINITION, PART_TYPE.TEXT);

                if (p != null) 
                {
                    radioItems.Add(p.Value);
                }
            }

            // With no definitions nothing is appended, and the question holds only the parts
            // above.
            if (radioItems.Count == 0)
            {
                return;
            }

            RadioComponent radio = new RadioComponent(radioItems.ToArray(), 0);
            radio.inline = false;
            buf.Append(radio.ToString());
        }
    }
}
