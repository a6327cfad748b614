/*
 * Accumulates memorized and total counts, summed through add, and formats them either as a
 * percentage capped at 100 or as a ratio.
 */
using System;
using DORDANOR.data;

namespace DORDANOR.data.learn.course
{
    public class Memorized
    {
       
        public int memorized;
        public int total;

        /// <summary>
        /// A zero total gives "0%" instead of dividing; 3 of 8 gives "37.5%".
        /// </summary>
        public override string ToString()
        {
            if (total == 0)
                return "0%";
            else
                return String.Format("{0:##0.0}%", Math.Min(100f * memorized / total, 100f));
        }

        public string ToLongString()
        {
            return String.Format("{0} / {1}", memorized, total);
        }

        public void add(Memorized memo)
        {
            memorized += memo.memorized;
            total += memo.total;
        }
    }
}
