using System;

namespace DORDANOR.data.learn.plan {
    /// <summary>
    /// Day numbers count whole days from 1 January 1970, local time.
    /// </summary>
    public static class DateInDays { // class for converting date from DateTime format to number of days
        public static int today { // today's date in number of days
            // Uses the current time of day, but Days truncates toward zero, so the result is still
            // the day index of today.
            get { return toDays(DateTime.Now); }
        }
        public static DateTime todayDate { // today's date
            get { DateTime t = DateTime.Now; return new DateTime(t.Year, t.Month, t.Day, 0, 0, 0, t.Kind); }
        }
        public static DateTime zeroDate {
            get { return new DateTime(1970, 01, 01, 0, 0, 0, DateTimeKind.Local); }
        }
        public static int toDays(DateTime dt) { // convert date to number of days
            // TimeSpan.Days truncates toward zero, so for dates before 1970 a time of day rounds
            // toward zero; 31 Dec 1969 at 12:00 gives 0, not -1.
            return dt.Subtract(zeroDate).Days;
        }
        public static DateTime fromDays(int days) { // convert number of days to date
            return zeroDate.AddDays(days);
        }

        /// <summary>
        /// Compare if two dates are the same.
        /// Timezone can be different; this function ignores it.
        /// </summary>
        /// <param name="dt1">Date1</param>
        /// <param name="dt2">Date2</param>
        /// <returns>True if dates are the same.</returns>
        public static bool isSame(DateTime dt1, DateTime dt2) {
            // Only calendar fields are compared, so the time and DateTimeKind are ignored.
            return (dt1.Year == dt2.Year) && (dt1.Month == dt2.Month) && (dt1.Day == dt2.Day);
        }

        /// <summary>
        /// Count difference of two dates in number of unique days.
        /// Timezone can be different; this function ignores it.
        /// </summary>
        /// <param name="dt1">Date1</param>
        /// <param name="dt2">Date2</param>
        /// <returns>Number of days</returns>
        public static int difference(DateTime dt1, DateTime dt2) {
            // Both dates go through toDays, so the result is the absolute gap between day indexes;
            // for example 2 Jan 23:00 and 4 Jan 01:00 differ by 2.
            int days1 = toDays(dt1);
            int days2 = toDays(dt2);
            return Math.Abs(days1 - days2);
        }
    }
}
