/*
 * Holds per-course learning statistics on top of the inherited memorized counts. verbose turns
 * them into localized label and value text for display. Averages are written with one decimal, and
 * the subscription date is used both as a short date and as the start of the learning-day count.
 */
using System;
using System.Collections.Generic;

namespace DORDANOR.data.learn.course
{
    public class Statistics : Memorized
    {
        public float requestedFI;
        public float avgInterval;
        public float avgRepsPerDay;
        public float avgFI;

        public DateTime subscribed;

        /// <summary>
        /// Keys are localized labels. If two labels translate to the same text, the later value
        /// overwrites the earlier one.
        /// </summary>
        public Dictionary<String, String> verbose()
        {
            Dictionary<String, String> vals = new Dictionary<string, string>();

            vals[Txt.get("learn.properties.total-pages")] = total.ToString();
            vals[Txt.get("learn.properties.memorized")] = this.ToString();
            vals[Txt.get("learn.properties.avg-interval")] = avgInterval.ToString("0.0");
            vals[Txt.get("learn.properties.avg-reps-per-day")] = avgRepsPerDay.ToString("0.0");
            vals[Txt.get("learn.properties.requested-fi")] = requestedFI.ToString("0.0");
            vals[Txt.get("learn.properties.avg-fi")] = avgFI.ToString("0.0");
            vals[Txt.get("learn.properties.subscribed")] = this.subscribed.ToShortDateString();
            // One is added so that the subscription day itself counts as day 1 of learning.
            vals[Txt.get("learn.properties.day-of-learning")] = (1+learn.plan.DateInDays.difference(DateTime.Now, subscribed)).ToString();

            return vals;
        }
    }
}
