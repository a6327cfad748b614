/*
 * Builds a display label for a group of glossary phrases from the course and lesson numbers copied
 * out of one phrase, with the course shown in Roman numerals.
 */
using System;
using System.Text;

namespace DORDANOR.forms.glossary
{
    public class GlossaryGroup
    {
        public readonly short course;
        public readonly short lesson;

        public GlossaryGroup(data.course.glossary.Phrase ph)
        {
            course = ph.course;
            lesson = ph.lesson;
        }
        /// <summary>
        /// Course 3, lesson 5 gives "III / 05"; a zero or negative course with lesson 7 gives "07";
        /// if neither is positive the label is empty.
        /// </summary>
        public override string ToString()
        {
            if (course > 0)
                return string.Format("{0} / {1:00}", ToRoman(course), lesson);
            if (lesson > 0)
                return string.Format("{0:00}", lesson);
            return "";
        }

        // Convert to Roman numerals
        public string ToRoman(int val)
        {
            // Greedy subtraction from the largest value down, so 14 appends "X" and then "IV" to
            // give "XIV"; zero or negative input returns an empty string.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            while (val >= 1000) { sb.Append("M"); val -= 1000; }
            if (val >= 900) { sb.Append("CM"); val -= 900; }
            if (val >= 500) { sb.Append("D"); val -= 500; }
            if (val >= 400) { sb.Append("CD"); val -= 400; }
            while (val >= 100) { sb.Append("C"); val -= 100; }
            if (val >= 90) { sb.Append("XC"); val -= 90; }
            if (val >= 50) { sb.Append("L"); val -= 50; }
            if (val >= 40) { sb.Append("XL"); val -= 40; }
            while (val >= 10) { sb.Append("X"); val -= 10; }
            if (val >= 9) { sb.Append("IX"); val -= 9; }
            if (val >= 5) { sb.Append("V"); val -= 5; }
            if (val >= 4) { sb.Append("IV"); val -= 4; }
            while (val >= 1) { sb.Append("I"); val -= 1; }
            return sb.ToString();
        }
    }
}
