/*
 * Translates area types to and from HTML element ids, steps through the six local template types
 * in a fixed cycle, and renders an area type as a localized label or an italic HTML span.
 * getAreaIdFromType and getTypeFromAreaId are inverses for QUESTION, ANSWER and numbered areas,
 * and getNext and getPrev walk the same cycle in opposite directions. Labels come from Txt lookups
 * and are shared by ToString and toHTML.
 */
#region

using System.Text;

#endregion

namespace DORDANOR.data.template.areas
{
    public static class AreaType
    {
        /// <summary>
        /// Return the HTML element id given the area type
        /// </summary>
        public static string getAreaIdFromType(AREATYPE type)
        {
            // NONE has no element and yields null; every other type except QUESTION and ANSWER is
            // named by its numeric value, so a type whose value is 5 becomes "area5".
            return type == AREATYPE.NONE ? null : type == AREATYPE.QUESTION ? "question" : type == AREATYPE.ANSWER ? "answer" : "area" + (int) type;
        }

        /// <summary>
        /// Return the template id given the area type
        /// </summary>
        public static AREATYPE getTypeFromAreaId(string areaId)
        {
            // Ids ending in "_mv" or "_si" are treated as not naming an area, even if they
            // otherwise start with "area".
            if (areaId == null || areaId.EndsWith("_mv") || areaId.EndsWith("_si"))
                return AREATYPE.NONE;
            for (;;)
            {
                if (areaId == "question")
                    return AREATYPE.QUESTION;
                if (areaId == "answer")
                    return AREATYPE.ANSWER;
                // The digits after "area" are cast straight back to the enum, so "area5" gives the
                // type with value 5; a non-numeric suffix makes int.Parse throw.
                if (areaId.StartsWith("area"))
                    return (AREATYPE) int.Parse(areaId.Substring(4));
                return AREATYPE.NONE;
            }
        }

        /// <summary>
        /// Return the type of the next template. Only local templates
        /// are considered
        /// </summary>
        public static AREATYPE getNext(AREATYPE current)
        {
            // Cycle is QUESTION, ANSWER, COMMAND, LESSON, CHAPTER, TITLE, then back to QUESTION;
            // TITLE and every type outside the cycle fall to the default.
            switch (current)
            {
                case AREATYPE.QUESTION:
                    return AREATYPE.ANSWER;
                case AREATYPE.ANSWER:
                    return AREATYPE.COMMAND;
                case AREATYPE.COMMAND:
                    return AREATYPE.LESSON;
                case AREATYPE.LESSON:
                    return AREATYPE.CHAPTER;
                case AREATYPE.CHAPTER:
                    return AREATYPE.TITLE;
                default:
                    return AREATYPE.QUESTION;
            }
        }

        /// <summary>
        /// Return the type of the previous template. Only local templates
        /// are considered
        /// </summary>
        public static AREATYPE getPrev(AREATYPE current)
        {
            // Reverse of getNext: COMMAND is not listed but reaches ANSWER through the default, as
            // does every type outside the cycle.
            switch (current)
            {
                case AREATYPE.QUESTION:
                    return AREATYPE.TITLE;
                case AREATYPE.ANSWER:
                    return AREATYPE.QUESTION;
                case AREATYPE.LESSON:
                    return AREATYPE.COMMAND;
                case AREATYPE.CHAPTER:
                    return AREATYPE.LESSON;
                case AREATYPE.TITLE:
                    return AREATYPE.CHAPTER;
                default:
                    return AREATYPE.ANSWER;
            }
        }

        /// <summary>
        /// Convert the area type to a human-readable string
        /// </summary>
        public static string ToString(AREATYPE type)
        {
            switch (type)
            {
                case AREATYPE.QUESTION:
                    return Txt.get("template.areas.question");
                case AREATYPE.ANSWER:
                    return Txt.get("template.areas.answer");
                case AREATYPE.BGND:
                    return Txt.get("template.areas.bgnd");
                case AREATYPE.PRIMARY:
                    return Txt.get("template.areas.primary");
                case AREATYPE.SECONDARY:
                    return Txt.get("template.areas.secondary");
                case AREATYPE.COMMAND:
                    return Txt.get("template.areas.command");
                case AREATYPE.TITLE:
                    return Txt.get("template.areas.title");
                case AREATYPE.LESSON:
                    return Txt.get("template.areas.lesson");
                case AREATYPE.CHAPTER:
                    return Txt.get("template.areas.chapter");
                case AREATYPE.MEDIA_Q:
                    return Txt.get("template.areas.media-q");
                case AREATYPE.MEDIA_A:
                    return Txt.get("template.areas.media-a");
                case AREATYPE.GFX1:
                    return Txt.get("template.areas.gfx-1");
                case AREATYPE.GFX2:
                    return Txt.get("template.areas.gfx-2");
                case AREATYPE.GFX3:
                    return Txt.get("template.areas.gfx-3");
                // NONE and types without a text key show as a dash.
                default:
                    return " - ";
            }
        }

        /// <summary>
        /// Convert the area type to an HTML value
        /// </summary>
        public static string toHTML(AREATYPE type)
        {
            var sb = new StringBuilder();
            sb.Append("<span style=`font-style: italic;`");
            sb.AppendFormat(" title=`{0}`>", Txt.get("item.info.edit-area"));
            sb.AppendFormat("[{0}]</span>", ToString(type));
            // Backticks stand in for double quotes while building the markup; the replace turns
            // them all into double quotes, including any backticks inside the looked-up texts.
            return sb.ToString().Replace('`', '"');
        }
    }
}
