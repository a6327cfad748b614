/*
 * Builds the HTML question and answer strings for one exercise subtype from flags inherited from
 * the base class. Both render methods empty the shared buf, call base render helpers that append
 * to it in a fixed order, and return its contents, so each call's result replaces the previous
 * one.
 */
using DORDANOR.controllers.interfaces;
using DORDANOR.data.course.items;

namespace DORDANOR.visualize.subtypes
{
    public class Subtype1Exercise : AnySubtypeExerscise
    {
        public Subtype1Exercise(Subtype subtype, ICourseData data) : base(subtype, data) { }

        public override string renderQuestion()
        {
            // Emptying the shared buffer first keeps text from an earlier render out of this
            // result.
            buf.Length = 0;
            if (isGfx)
            {
                renderGfx("b", 1024);
            }
            // Because of short-circuiting, the translation is rendered only when isKeyword and
            // isDefaultTran are both set, and the two breaks follow only if that call returns
            // true.
            if (isKeyword && (isDefaultTran && renderPhraseTranslation(true, true, false)))
            {
                buf.Append("<br/><br/>");
            }
            if (isPos)
            {
                this.renderPartOfSpeech(true, true, false);
                buf.Append(' ');
            }
            if (isDefText)
            {
                renderDefinitionText(true, !isKeyword || isOnMouseTran);
                if (isDefEx)
                {
                    renderDefinitionExample(isDefaultTran || isOnMouseTran);
                }
            }
            if (isExtras)
            {
                // The break before synonyms is skipped whenever isDefEx is set, even when
                // isDefText is off and no example was rendered.
                if (!isDefEx)
                {
                    buf.Append("<br/>");
                }
                renderSynonyms(true);
            }
            return buf.ToString();
        }

        public override string renderAnswer()
        {
            buf.Length = 0;
            if (isKeyword)
            {
                if (isDefaultTran || isOnMouseTran)
                {
                    renderPhraseTranslation(false, false, true);
                }
                else
                {
                    renderPhraseText(false, true);
                }
                if (isPos)
                {
                    this.renderPartOfSpeech(true, false, true);
                    buf.Append(' ');
                }
            }
            if (isExtras)
            {
                if (isKeyword)
                {
                    buf.Append("<br/>");
                }
                this.renderPlural(true);
                this.renderNegativeForms(true);
            }
            if (isAdditionalExamples)
            {
                buf.Append("<br/>");
                // With extras off, the additional examples get two breaks before them instead of
                // one.
                if (!isExtras)
                {
                    buf.Append("<br/>");
                }
                this.renderAdditionalExamples(isDefaultTran || isOnMouseTran);
            }
            // Collocations are appended last, after any additional examples.
            if (isExtras)
            {
                renderCollocations(true);
            }
            return buf.ToString();
        }
    }
}
