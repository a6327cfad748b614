using System;
using System.Collections.Generic;
using System.Web;
using System.Text.RegularExpressions;
using System.Drawing;

namespace DORDANOR.data.files.helpers
{
    /// <summary> Helper class for temporays split seconds. Used for updating
    /// progress indicator not too often which in turn may bog down the system
    /// Add more intelligent methods here if needed. </summary>
    public class ProgressHelper
    {
        /// <summary> Determines how often should the caller be notified </summary>
        private const Double PERIOD = 0.4;      // Approximately once in 0.4 seconds

        /// <summary> Last time the method was called </summary>
        private DateTime lastTime;

        // --------------------------------------------------------------------
        // Interface methods
        // ---------------------------------------------------------------------

        public ProgressHelper()
        {
            lastTime = DateTime.Now;
        }

        /// <summary>
        /// Determines if the caller should be notified about progress. This method
        /// is not intended for precise counting.
        /// </summary>
        public Boolean isTick
        {
            get
            {
                TimeSpan span = DateTime.Now.Subtract(lastTime);
                // The first tick comes only 0.4s after construction, and each tick restarts the
                // wait. Calls in between return false.
                if (span.TotalSeconds > PERIOD)
                {
                    lastTime = DateTime.Now;
                    return true;
                }
                return false;
            }
        }
    }

    /// <summary>
    /// Provides static methods for doing some HTML modificatins and conversions
    /// </summary>
    public static class HTMLHelper
    {
        /// <summary> Dictionary of names and numbers of entities</summary>
        private static Dictionary<String, String> numbers = new Dictionary<string, string>()
        {
            { "&nbsp;", "&#160;"},
            { "&lt;", "&#60;" },
            { "&gt;", "&#62;" },
            { "&amp;", "&#38;" },
            { "&cent;", "&#162;" },
            { "&pound;", "&#163;" },
            { "&yen;", "&#165;" },
            { "&euro;", "&#8364;" },
            { "&sect;", "&#167;" },
            { "&copy;", "&#169;" },
            { "&reg;", "&#174;" },
            { "&trade;", "&#8482;" },
        };

        // ---------------------------------------------------------------------
        // Interface methods
        // ---------------------------------------------------------------------
        public static String EntityNamesToEntityNumbers(String s)
        {
            foreach (KeyValuePair<String, String> pair in numbers)
            {
                // Plain string replacement in dictionary order; the order matters little because
                // each name and number is a distinct literal.
                s = s.Replace(pair.Key, pair.Value);
            }
            return s;
        }

        public static String EntityNumbersToEntityNames(String s)
        {
            foreach (KeyValuePair<String, String> pair in numbers)
            {
                // Also turns numeric entities written by hand back into names, e.g. "&#60;"
                // becomes "&lt;".
                s = s.Replace(pair.Value, pair.Key);
            }
            return s;
        }

        /// <summary>
        /// Converts all entity numbers to the entity value
        /// </summary>
        public static String EntityNumbersToEntityValues(String s)
        {
            return EntityNumbersToEntityValues(s, null);
        }

        /// <summary>
        /// Converts all entity numbers to the entity value
        /// </summary>
        /// <param name="excludeList">array of numbers to exclude (left as they are)</param>
        public static String EntityNumbersToEntityValues(String s, int[] excludeList)
        {
            GroupCollection g;
            Match match;
            int i;

            List<Int32> exclude = (excludeList != null) ? new List<Int32>(excludeList) :
                                  new List<Int32>();

            match = Regex.Match(s, "&#(\\d+);", RegexOptions.IgnoreCase);
            while (match.Success)
            {
                g = match.Groups;
                // int.Parse throws OverflowException on a digit run too long for Int32.
                i = int.Parse(g[1].Value);

                // Code point 0 and surrogate values are skipped because ConvertFromUtf32 throws on
                // surrogates. Each number is replaced once everywhere and then added to the
                // exclude list, so later matches of the same number are skipped.
                if (i > 0 && i < 0x10ffff && !Char.IsSurrogate((char)i) && !exclude.Contains(i))
                {
                    exclude.Add(i);
                    // The match walk continues on the match found in the old string, which is safe
                    // only because replacements are global.
                    s = Regex.Replace(s, String.Format("&#{0};", i), Char.ConvertFromUtf32(i));
                }
                match = match.NextMatch();
            }
            return s;
        }

        /// <summary>
        /// Converts system color into an HTML format color code.
        /// </summary>
        public static String ColorToHTMLColor(Color c)
        {
            return String.Format("#{0:X2}{1:X2}{2:X2}", c.R, c.G, c.B);
        }

        /// <summary>
        /// Converts HMTL color code into a system color
        /// </summary>
        public static Color HTMLColorToColor(String c)
        {
            // Accepts colours given with or without the leading '#'; c must not be null.
            if (!c.StartsWith("#")) c = c.Insert(0, "#");
            return ColorTranslator.FromHtml(c);
        }
    }
}
