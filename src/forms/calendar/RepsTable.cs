using System;
using DORDANOR.data.learn.plan;

namespace DORDANOR.forms.calendar
{
    /// <summary>
    /// One month of the repetition calendar: the number of repetitions per day, the free days of
    /// the month and the free weekdays. Index 0 of days and freeDays is the 1st of the month.
    /// </summary>
    public class RepsTable
    {
        public DateTime date;
        public int[] days;
        public bool[] freeDays;
        public bool[] freeWeekDays;
        public int firstDay;
        public int lastDay;

        public RepsTable(int year, int month)
        {
            date = new DateTime(year, month, 1);
            int count = DateTime.DaysInMonth(year, month);
            days = new int[count];
            freeDays = new bool[count];
            freeWeekDays = new bool[7];
            firstDay = DateInDays.toDays(date);
            lastDay = firstDay + count - 1;
        }

        public void Clear()
        {
            Array.Clear(days, 0, days.Length);
        }

        public void ClearFreeDays()
        {
            Array.Clear(freeDays, 0, freeDays.Length);
            Array.Clear(freeWeekDays, 0, freeWeekDays.Length);
        }
    }
}
