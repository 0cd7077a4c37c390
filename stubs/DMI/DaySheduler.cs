// Replacement for the DMI utility library (not part of the sources): times of the day that come
// back every day.
using System;

namespace DMI
{
    public static class DaySheduler
    {
        /// <summary>
        /// The time from now to the next of the hours listed, e.g. "0, 6, 18" at 17:30 gives 30
        /// minutes; TimeSpan.MaxValue when the list holds no hour.
        /// </summary>
        public static TimeSpan getNextTime(string hours)
        {
            DateTime now = DateTime.Now;
            TimeSpan next = TimeSpan.MaxValue;
            foreach (string h in hours.Split(','))
            {
                int hour;
                if (!int.TryParse(h.Trim(), out hour) || hour < 0 || hour > 23)
                    continue;
                DateTime time = now.Date.AddHours(hour);
                if (time <= now)
                    time = time.AddDays(1);
                if (time - now < next)
                    next = time - now;
            }
            return next;
        }
    }
}
