/*
 * Base for exercise renderers that build HTML fragments for one course item. The constructor
 * captures the item's parts, the taught-language code and a fresh StringBuilder, then reads which
 * subtype parts are enabled into boolean flags. Derived classes implement renderQuestion and
 * renderAnswer by checking those flags and calling the protected render helpers. Each helper looks
 * up item parts and appends markup to the shared buffer, appending nothing when its parts are
 * absent. The language helpers switch on the taught-language code to pick label wording and
 * non-breaking-space rules, with an English fallback for unlisted codes.
 */
using System;
using System.Collections.Generic;
using System.Text;

using DORDANOR.data.course.items;
using DORDANOR.controllers.interfaces;
using DORDANOR.visualize.components;
using DORDANOR.data.template.areas;
using System.Text.RegularExpressions;
using DORDANOR.data.course;
using DORDANOR.data.registry;

namespace DORDANOR.visualize.subtypes
{
    /// <summary>
    /// Every helper writes into the same buf, so a derived render method must reset buf before it
    /// starts and read it before the next render call.
    /// </summary>
    public abstract class AnySubtypeExerscise
    {
        protected Subtype subtype = null;
        protected ItemParts itemParts = null;
        /// <summary>
        /// Shared output buffer. The helpers only append to it, so clearing it is the caller's job,
        /// as Subtype2Exercise does by setting Length to 0.
        /// </summary>
        protected StringBuilder buf = null;
        /// <summary>
        /// Taught-language code from the course; it chooses labels, alternate spellings and spacing
        /// rules in the language helpers.
        /// </summary>
        protected int lang = 0;

        /// <summary>
        /// These flags are computed once in the constructor, so an existing instance does not see
        /// later changes to the subtype's parts.
        /// </summary>
        protected bool isGfx = false;
        protected bool isKeyword = false;
        protected bool isDefaultTran = false;
        protected bool isOnMouseTran = false;
        protected bool isPos = false;
        protected bool isDefText = false;
        protected bool isDefEx = false;
        protected bool isExtras = false;
        protected bool isAdditionalExamples = false;

        public abstract string renderQuestion();
        public abstract string renderAnswer();

        /// <summary>
        /// loadSettings must run after subtype is assigned, because isPartEnabled reads
        /// subtype.parts. itemBody.parts and languageTaught are read once here rather than on each
        /// render.
        /// </summary>
        public AnySubtypeExerscise(Subtype subtype, ICourseData data)
        {
            this.subtype = subtype;
            this.itemParts = data.itemBody.parts;
            this.lang = data.course.languageTaught;
            this.buf = new StringBuilder();

            loadSettings();
        }

        private void loadSettings()
        {
            isGfx = isPartEnabled(SubtypePart.TYPE.GFX);
            isKeyword = isPartEnabled(SubtypePart.TYPE.KEYWORD);
            isDefaultTran = isPartEnabled(SubtypePart.TYPE.TRANSLATIONS_DEFAULT);
            isOnMouseTran = isPartEnabled(SubtypePart.TYPE.TRANSLATIONS_ONMOUSEOVER);
            isPos = isPartEnabled(SubtypePart.TYPE.PART_OF_SPEECH);
            isDefText = isPartEnabled(SubtypePart.TYPE.DEFINITION_TEXT);
            isDefEx = isPartEnabled(SubtypePart.TYPE.DEFINITION_EXAMPLE);
            isExtras = isPartEnabled(SubtypePart.TYPE.EXTRAS);
            isAdditionalExamples = isPartEnabled(SubtypePart.TYPE.ADDITIONAL_EXAMPLES);
        }

        /// <summary>
        /// A part that the subtype does not define counts as disabled, the same as a defined part
        /// whose Enabled is false.
        /// </summary>
        private bool isPartEnabled(SubtypePart.TYPE type)
        {
            SubtypePart currPart = subtype.parts.GetPart(type);
            if (currPart != null && currPart.Enabled && currPart.Enabled)
            {
                return true;                
            }
            return false;
        }

        #region render methods

        /// <summary>
        /// Appends a right-aligned image only when the item has a GFX part whose GFX_ID value
        /// equals mediaId; otherwise the buffer is left unchanged.
        /// </summary>
        protected void renderGfx(string mediaId, int scaleBase)
        {
            if (itemParts.Contains(PART_NAME.GFX, PART_TYPE.GFX_ID, mediaId))
            {
                GfxComponent c = new GfxComponent();
                c.file = mediaId;
                c.scaleBase = scaleBase;
                c.align = ALIGN.RIGHT;
                buf.AppendLine(c.ToString());
            }
        }

        /// <summary>
        /// Returns true only when a translation component was appended, which lets callers add
        /// spacing after it. Nothing is rendered unless at least one trimmed translation is
        /// non-empty. With autoshow, the component carries no phrase text and is built only when
        /// uiLang is 0 or 1; other interface languages get false. Without autoshow, the phrase text
        /// is included and the formatting applies to it instead of to the translations. big is
        /// applied before bold, so "cat" with both becomes
        /// &lt;strong&gt;&lt;big&gt;cat&lt;/big&gt;&lt;/strong&gt;.
        /// </summary>
        protected bool renderPhraseTranslation(bool autoshow, bool big, bool bold)
        {
            ItemPart textPart = itemParts.GetPart(PART_NAME.PHRASE, PART_TYPE.TEXT);
            ItemPart transPart_pl = itemParts.GetPart(PART_NAME.PHRASE, PART_TYPE.TRANSLATION_PL);
            ItemPart transPart_en = itemParts.GetPart(PART_NAME.PHRASE, PART_TYPE.TRANSLATION_EN);

            string textValue = textPart != null ? textPart.Value.Trim() : string.Empty;
            string transValue_pl = transPart_pl != null ? transPart_pl.Value.Trim() : string.Empty;
            string transValue_en = transPart_en != null ? transPart_en.Value.Trim() : string.Empty;

            if (transValue_pl != string.Empty || transValue_en != string.Empty)
            {
                TranslationComponent c = null;
                if (autoshow)
                {   
                    // translation in translation area
                    if (Reg.personal.uiLang == 1 ||
                        Reg.personal.uiLang == 0)
                    {
                        if (big)
                        {
                            transValue_pl = this.big(transValue_pl);
                            transValue_en = this.big(transValue_en);
                        }
                        if (bold)
                        {
                            transValue_pl = this.bold(transValue_pl);
                            transValue_en = this.bold(transValue_en);
                        }
                        c = new TranslationComponent(string.Empty, transValue_pl, 1,
                            transValue_en, 0);
                    }
                }
                else
                {
                    if (big)
                    {
                        textValue = this.big(textValue);                        
                    }
                    if (bold)
                    {
                        textValue = this.bold(textValue);       
                    }
                    c = new TranslationComponent(textValue, transValue_pl,
                        1, transValue_en,
                        0);
                }

                if (c != null)
                {
                    c.autoshow = autoshow;
                    buf.AppendLine(c.ToString());
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends the untrimmed phrase text followed by a newline, using the same big-then-bold
        /// nesting as renderPhraseTranslation. An absent text part appends nothing.
        /// </summary>
        protected void renderPhraseText(bool big, bool bold)
        {
            ItemPart textPart = itemParts.GetPart(PART_NAME.PHRASE, PART_TYPE.TEXT);
            if (textPart != null)
            {
                string textValue = textPart.Value;
                if (big)
                {
                    textValue = this.big(textValue);
                }
                if (bold)
                {
                    textValue = this.bold(textValue);
                }
                buf.AppendLine(textValue);                
            }
        }

        /// <summary>
        /// Filtering runs before the empty check, so a value the filter blanks out adds nothing,
        /// not even brackets. Brackets go inside the italics: "n." with both options becomes
        /// &lt;em&gt;(n.)&lt;/em&gt;. No newline or separator is appended, so the caller adds the
        /// spacing.
        /// </summary>
        protected void renderPartOfSpeech(bool italic, bool brackets, bool filter)
        {
            ItemPart posPart = itemParts.GetPart(PART_NAME.PHRASE, PART_TYPE.PART_OF_SPEECH);
            if (posPart != null)
            {
                string posValue = posPart.Value;
                if (filter)
                {
                    posValue = filterPartOfSpeech(posValue);
                }

                if (posValue != string.Empty)
                {
                    if (brackets)
                    {
                        posValue = String.Format("({0})", posValue);
                    }
                    if (italic)
                    {
                        posValue = this.italic(posValue);
                    }

                    buf.Append(posValue);                    
                }
            }
        }

        /// <summary>
        /// Appends the definition text without a newline. When phraseTranslationOnMouseOver is set
        /// and a phrase translation exists, the definition becomes the visible text of a
        /// translation component that carries the phrase translations.
        /// </summary>
        protected void renderDefinitionText(bool bold, bool phraseTranslationOnMouseOver)
        {
            ItemPart definitionPart = itemParts.GetPart(PART_NAME.DEFINITION, PART_TYPE.TEXT);

            if (definitionPart != null)
            {
                string textValue = bold ? example2nbsp(this.bold(definitionPart.Value)) :
                    example2nbsp(definitionPart.Value);

                // translation
                if (phraseTranslationOnMouseOver)
                {
                    ItemPart transPart_pl = itemParts.GetPart(PART_NAME.PHRASE, PART_TYPE.TRANSLATION_PL);
                    ItemPart transPart_en = itemParts.GetPart(PART_NAME.PHRASE, PART_TYPE.TRANSLATION_EN);

                    string transValue_pl = transPart_pl != null ? transPart_pl.Value : string.Empty;
                    string transValue_en = transPart_en != null ? transPart_en.Value : string.Empty;

                    // These values are not trimmed. When both translations are empty, the
                    // definition is appended as raw text.
                    if (transValue_pl != string.Empty || transValue_en != string.Empty)
                    {
                        TranslationComponent c = new TranslationComponent(textValue, transValue_pl,
                            1, transValue_en, 0);
                        buf.Append(c.ToString());
                    }
                    else
                    {
                        // raw text
                        buf.Append(textValue);
                    }                    
                }
                else
                {
                    // raw text
                    buf.Append(textValue);   
                }
            }
        }

        /// <summary>
        /// Always uses example 1. Each bracketed phrase is hidden behind a row of dots, while the
        /// translation only has its brackets removed: "I [ran] home" becomes "I ....... home". The
        /// lazy group stops at the first closing bracket, and the trailing ]+ also consumes any
        /// repeated closing brackets. The result is wrapped in a paragraph after the language's
        /// example abbreviation, as in (e.g. I ....... home).
        /// </summary>
        protected void renderDefinitionExample(bool exampleTranslation)
        {
            int exampleId = 1;
            ItemPart exPart = itemParts.GetPart(exampleId, PART_NAME.EXAMPLE, PART_TYPE.TEXT);
            ItemPart exTransPart_pl = itemParts.GetPart(exampleId, PART_NAME.EXAMPLE, PART_TYPE.TRANSLATION_PL);

            string exText = string.Empty;

            if (exPart != null)
            {
                exText = Regex.Replace(exPart.Value, @"\[(.*?)\]+", ".......");

                if (exampleTranslation && exTransPart_pl != null)
                {
                    string transText = Regex.Replace(exTransPart_pl.Value, @"[\[\]]+", string.Empty);
                    TranslationComponent c = new TranslationComponent(exText, transText, 1);
                    exText = c.ToString();
                }
            }

            // exText stays empty when example 1 has no text part or its text is empty, so no
            // paragraph is written in that case.
            if (exText != string.Empty)
            {
                buf.AppendFormat("<p class=\"ex\">({0} {1})</p>", getExamplesShortcutNationalName(), example2nbsp(exText));
            }
        }

        protected void renderAdditionalExamples(bool translations)
        {
            List<int> exampleIds = new List<int>();

            for (int i = 1; i <= 3; i++)
            {
                ItemPart exPart = itemParts.GetPart(i, PART_NAME.EXAMPLE, PART_TYPE.TEXT);
                if (exPart != null)
                {
                    // The part's own Id is stored and used for the later lookups instead of the
                    // loop index.
                    exampleIds.Add(exPart.Id);
                }
            }

            // Returning here prevents a heading with no examples under it.
            if (exampleIds.Count == 0) return;

            buf.Append(small(getExamplesNationalName(exampleIds.Count)));

            foreach (int exId in exampleIds)
            {
                ItemPart exPart = itemParts.GetPart(exId, PART_NAME.EXAMPLE, PART_TYPE.TEXT);
                ItemPart exSfx = itemParts.GetPart(exId, PART_NAME.EXAMPLE, PART_TYPE.SFX_ID);
                ItemPart exTransPart_pl = itemParts.GetPart(exId, PART_NAME.EXAMPLE, PART_TYPE.TRANSLATION_PL);

                string exText = exPart != null ? exPart.Value : string.Empty;
                string exSfxId = exSfx != null ? exSfx.Value : string.Empty;
                string exTransText = exTransPart_pl != null ? exTransPart_pl.Value : string.Empty;

                // An example whose text part exists but is empty was counted for the heading yet
                // produces no paragraph.
                if (exText != string.Empty)
                {
                    exText = Regex.Replace(exText, @"[\[\]]+", string.Empty);

                    if (translations && exTransText != string.Empty)
                    {              
                        exTransText = Regex.Replace(exTransText, @"[\[\]]+", string.Empty);
                        TranslationComponent c = new TranslationComponent(exText, exTransText,
                            1);
                        exText = c.ToString();
                    }

                    if (exSfxId != string.Empty)
                    {
                        SfxComponent c = new SfxComponent(exSfxId);
                        c.inline = true;
                        exText = String.Format("{0}&#160;&#160;{1}", c.ToString(), exText);
                    }

                    buf.AppendFormat("<p class=\"ex\">{0}</p>", example2nbsp(exText));
                }
            }
        }

        /// <summary>
        /// Renders nothing unless both the example text and its translation are non-empty and
        /// uiLang is 1. Brackets are stripped from both, and an escaped &lt;br/&gt; in the
        /// translation, written as &amp;lt;br/&amp;gt;, becomes a single space.
        /// </summary>
        protected void renderTranslatedExample(bool autoshow, int exampleId)
        {
            ItemPart exPart = itemParts.GetPart(exampleId, PART_NAME.EXAMPLE, PART_TYPE.TEXT);
            ItemPart exTransPart_pl = itemParts.GetPart(exampleId, PART_NAME.EXAMPLE, PART_TYPE.TRANSLATION_PL);

            string exText = exPart != null ? exPart.Value : string.Empty;
            string exTransText = exTransPart_pl != null ? exTransPart_pl.Value : string.Empty;

            if (exText != string.Empty && exTransText != string.Empty)
            {
                if (Reg.personal.uiLang == 1)
                {
                    exText = Regex.Replace(exText, @"[\[\]]+", string.Empty);
                    exTransText = Regex.Replace(exTransText, @"[\[\]]+", string.Empty);
                    exTransText = Regex.Replace(exTransText, @"&lt;br/&gt;", " ");

                    TranslationComponent c = new TranslationComponent(exText, exTransText, 1);
                    c.autoshow = autoshow;
                    buf.Append(c.ToString());
                }
            }
        }

        /// <summary>
        /// The label's number comes from counting comma-separated non-empty entries: "big, large"
        /// gives 2 and selects the plural wording. The synonym text itself is printed unchanged.
        /// Unlike the plural, negative and collocation helpers, this one skips a part that exists
        /// but reports IsEmpty.
        /// </summary>
        protected void renderSynonyms(bool newLine)
        {
            ItemPart synPart = itemParts.GetPart(PART_NAME.SYNONYMS, PART_TYPE.TEXT);

            if (synPart != null && !synPart.IsEmpty())
            {
                int count = synPart.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length;
                string syns = getSynonymsNationalName(count);

                if (newLine)
                {
                    buf.Append("<br/>");
                }

                buf.AppendLine(small(syns));
                buf.AppendFormat("<p class=\"ex\">{0}</p>", synPart.Value);
            }
        }

        /// <summary>
        /// Any plural part that exists is printed, even an empty one, under a label that does not
        /// depend on count. newLine puts a &lt;br/&gt; before the label.
        /// </summary>
        protected void renderPlural(bool newLine)
        {
            ItemPart plural = itemParts.GetPart(PART_NAME.PLURALS, PART_TYPE.TEXT);

            if (plural != null)
            {
                string nat = getPluralNationalName();

                if (newLine)
                {
                    buf.Append("<br/>");
                }

                buf.AppendLine(small(nat));
                buf.AppendFormat("<p class=\"ex\">{0}</p>", plural.Value);
            }
        }

        /// <summary>
        /// Same layout as renderSynonyms. The label's number is taken from the comma-separated
        /// entries, and there is no emptiness check beyond the null test.
        /// </summary>
        protected void renderNegativeForms(bool newLine)
        {
            ItemPart neg = itemParts.GetPart(PART_NAME.NEGATIVES, PART_TYPE.TEXT);

            if (neg != null)
            {
                int count = neg.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length;

                string nat = getNagativesNationalName(count);

                if (newLine)
                {
                    buf.Append("<br/>");
                }

                buf.AppendLine(small(nat));
                buf.AppendFormat("<p class=\"ex\">{0}</p>", neg.Value);
            }
        }

        /// <summary>
        /// Same layout as renderNegativeForms: "make a decision, take a break" counts as 2 and
        /// selects the plural collocation label.
        /// </summary>
        protected void renderCollocations(bool newLine)
        {
            ItemPart col = itemParts.GetPart(PART_NAME.COLLOCATIONS, PART_TYPE.TEXT);

            if (col != null)
            {
                int count = col.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length;

                string nat = getCollocationsNationalName(count);

                if (newLine)
                {
                    buf.Append("<br/>");
                }

                buf.AppendLine(small(nat));
                buf.AppendFormat("<p class=\"ex\">{0}</p>", col.Value);
            }
        }
        #endregion

        #region phrase format

        /// <summary>
        /// These wrappers insert text as it is, without HTML escaping. Nesting order follows call
        /// order, so bold(big(x)) yields &lt;strong&gt;&lt;big&gt;x&lt;/big&gt;&lt;/strong&gt;.
        /// </summary>
        protected string big(string txt)
        {
            return String.Format("<big>{0}</big>", txt);
        }

        protected string italic(string txt)
        {
            return String.Format("<em>{0}</em>", txt);
        }

        protected string bold(string txt)
        {
            return String.Format("<strong>{0}</strong>", txt);
        }

        protected string small(string txt)
        {
            return String.Format("<small>{0}</small>", txt);
        }

        #endregion

        #region language helpers

        /// <summary>
        /// Only language code 4 produces alternatives, swapping the œ ligature and the letters oe
        /// in each direction: "cœur" yields "coeur". A phrase containing both forms yields two
        /// alternatives, and other languages get an empty list.
        /// </summary>
        protected List<string> getAlternateSpelling(string phr)
        {
            // check alternate spellings 
            List<string> alternate = new List<string>();
            if (lang == 4) // FR
            {
                if (phr.Contains("œ"))
                {
                    alternate.Add(phr.Replace("œ", "oe"));
                }
                if (phr.Contains("oe"))
                {
                    alternate.Add(phr.Replace("oe", "œ"));
                }
            }
            return alternate;
        }

        /// <summary>
        /// Replaces the space after an example abbreviation with a non-breaking space entity, so a
        /// line break cannot separate the abbreviation from the next word: for code 0, "e.g. dog"
        /// becomes "e.g.&amp;#160;dog". Code 4 also binds the spaces just inside guillemets and
        /// before ! and ?. Unlisted codes return the text unchanged.
        /// </summary>
        protected string example2nbsp(string text)
        {
            switch (lang)
            {
                case 0: return text.Replace("e.g. ", "e.g.&#160;");
                case 2: return text.Replace("z. B. ", "z.&#160;B.&#160;");
                case 7: return text.Replace("p.ej. ", "p.ej.&#160;");
                case 4:

                    text = text.Replace("p. ex. ", "p.&#160;ex.&#160;");

                    text = text.Replace("« ", "«&#160;");
                    text = text.Replace(" »", "&#160;»");

                    text = text.Replace(" !", "&#160;!");
                    text = text.Replace(" ?", "&#160;?");

                    return text;

                default: return text;
            }
        }

        /// <summary>
        /// Only texts longer than 80 characters are split. The scan starts at the middle index and
        /// walks backwards to the first whitespace, replacing that one character with &lt;br/&gt;;
        /// for a 100-character text the search starts at index 50. Index 0 is never examined, so if
        /// no whitespace lies between position 1 and the middle, the text comes back unchanged.
        /// </summary>
        protected string prepareTipText(string text)
        {
            if (text.Length > 80)
            {
                for (int i = text.Length / 2; i > 0; i--)
                {
                    if (Char.IsWhiteSpace(text, i))
                    {
                        return text.Substring(0, i) + "<br/>" + text.Substring(i + 1);
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Only language code 2 can change the value. Every other code, and any other text under
        /// code 2, returns the input unchanged.
        /// </summary>
        protected string filterPartOfSpeech(string text)
        {
            switch (lang)
            {
                case 2:
                    // the noun abbreviation is not shown in DE
                    if (text == "Subst.") return string.Empty;
                    break;

                default:
                    return text;
            }
            return text;
        }

        /// <summary>
        /// A count of 0 or 1 selects the singular label. Codes 2, 7 and 4 have their own wording,
        /// with French keeping a space before the colon; every other code falls back to English.
        /// </summary>
        protected string getExamplesNationalName(int count)
        {
            switch (lang)
            {
                case 2:

                    if (count <= 1)
                    {
                        return "Beispiel:";
                    }
                    else
                    {
                        return "Beispiele:";
                    }

                case 7:

                    if (count <= 1)
                    {
                        return "Ejemplo:";
                    }
                    else
                    {
                        return "Ejemplos:";
                    }

                case 4:

                    if (count <= 1)
                    {
                        return "Exemple :";
                    }
                    else
                    {
                        return "Exemples :";
                    }

                default:

                    if (count <= 1)
                    {
                        return "Example:";
                    }
                    else
                    {
                        return "Examples:";
                    }
            }
        }

        /// <summary>
        /// Uses the same singular rule as getExamplesNationalName; code 2 and the English fallback
        /// share the singular "Synonym:".
        /// </summary>
        protected string getSynonymsNationalName(int count)
        {
            switch (lang)
            {
                case 2:
                    if (count <= 1)
                    {
                        return "Synonym:";
                    }
                    else
                    {
                        return "Synonyme:";
                    }

                case 7:

                    if (count <= 1)
                    {
                        return "Sinónimo:";
                    }
                    else
                    {
                        return "Sinónimos:";
                    }

                case 4:

                    if (count <= 1)
                    {
                        return "Synonyme :";
                    }
                    else
                    {
                        return "Synonymes :";
                    }

                default:

                    if (count <= 1)
                    {
                        return "Synonym:";
                    }
                    else
                    {
                        return "Synonyms:";
                    }
            }
        }

        /// <summary>
        /// Takes no count, so the label is the same for one plural or many; code 2 falls back to
        /// the English label.
        /// </summary>
        protected string getPluralNationalName()
        {
            switch (lang)
            {
                case 4: return "Pluriel :";
                case 7: return "Plural irregular:";
                default: return "Irregular plural:";
            }
        }

        /// <summary>
        /// Only code 7 has its own wording; all other codes, including 2 and 4, get English.
        /// </summary>
        protected string getNagativesNationalName(int count)
        {
            switch (lang)
            {
                case 7:
                    if (count <= 1)
                    {
                        return "Forma negativa:";
                    }
                    else
                    {
                        return "Formas negativas:";
                    }
                default:
                    if (count <= 1)
                    {
                        return "Negative form:";
                    }
                    else
                    {
                        return "Negative forms:";
                    }
            }
        }

        /// <summary>
        /// Singular for counts of 0 or 1, with wording for codes 2, 7 and 4 and English otherwise.
        /// </summary>
        protected string getCollocationsNationalName(int count)
        {
            switch (lang)
            {
                case 2:

                    if (count <= 1)
                    {
                        return "Kollokation:";
                    }
                    else
                    {
                        return "Kollokationen:";
                    }

                case 7:

                    if (count <= 1)
                    {
                        return "Colocación:";
                    }
                    else
                    {
                        return "Colocaciones:";
                    }

                case 4:

                    if (count <= 1)
                    {
                        return "Expression figée :";
                    }
                    else
                    {
                        return "Expressions figées :";
                    }


                default:

                    if (count <= 1)
                    {
                        return "Collocation:";
                    }
                    else
                    {
                        return "Collocations:";
                    }
            }
        }

        /// <summary>
        /// These abbreviations are the same strings example2nbsp looks for, but
        /// renderDefinitionExample passes only the example text through example2nbsp, not this
        /// label.
        /// </summary>
        protected string getExamplesShortcutNationalName()
        {
            switch (lang)
            {
                case 2: return "z. B.";
                case 7: return "p.ej.";
                case 4: return "p. ex.";
                default: return "e.g.";
            }
        }

        /// <summary>
        /// Only code 2 has its own word; every other code gets "Tip".
        /// </summary>
        protected string getTipNationalName()
        {
            switch (lang)
            {
                case 2: return "Tipp";
                default: return "Tip";
            }
        }
        #endregion
    }
}
