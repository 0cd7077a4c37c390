// Replacement for the DMI utility library (not part of the sources): dates and times.
using System;
using System.Globalization;

namespace DMI
{
    public static class DMIDateTime
    {
        static readonly CultureInfo french = new CultureInfo("fr-FR");

        /// <summary>The reference day of the times of day (30/12/1899).</summary>
        static readonly DateTime date0 = new DateTime(1899, 12, 30);

        /// <summary>Monday 1 … Sunday 7.</summary>
        public static int DayOfWeek_Lundi1(DateTime date)
        {
            return date.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)date.DayOfWeek;
        }

        /// <summary>Monday 1 … Sunday 7: the day's offset on the reference week that starts on 30/12/1899.</summary>
        public static int DayOfWeekToInt(DateTime date)
        {
            return DayOfWeek_Lundi1(date);
        }

        /// <summary>The "no date" value.</summary>
        public static DateTime dateZero()
        {
            return new DateTime(0);
        }

        public static bool isNull(DateTime date)
        {
            return date == dateZero();
        }

        /// <summary>"HH:mm" as a time of the reference day.</summary>
        public static DateTime fromHeureStr(string heure)
        {
            return date0.Add(TimeSpan.ParseExact(heure.Trim(), @"h\:mm", CultureInfo.InvariantCulture));
        }

        public static string toStringHeure(DateTime date)
        {
            return date.ToString("HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>Short French day and date, e.g. "lun. 14/12".</summary>
        public static string getFrenchJourMonthShort(DateTime date)
        {
            return date.ToString("ddd dd/MM", french);
        }

        /// <summary>Monday 00:00 of the week of the date.</summary>
        public static DateTime lundiOfWeek(DateTime date)
        {
            return date.Date.AddDays(1 - DayOfWeek_Lundi1(date));
        }

        /// <summary>"HH:mm dd/MM".</summary>
        public static string toStringHeureJourFr(DateTime date)
        {
            return date.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture);
        }

        /// <summary>Whether at least ms milliseconds have passed since the time given.</summary>
        public static bool delayPassedMs(DateTime since, int ms)
        {
            return (DateTime.Now - since).TotalMilliseconds >= ms;
        }

        public static bool isZero(DateTime date)
        {
            return date == DateTime.MinValue;
        }

        /// <summary>Compares the days only: below 0 when the first is before the second.</summary>
        public static int compareDate(DateTime date1, DateTime date2)
        {
            return date1.Date.CompareTo(date2.Date);
        }

        /// <summary>The French name of the day, as the weekday columns are named ("lundi" … "dimanche").</summary>
        public static string DayOfWeekToFrenchString(DateTime date)
        {
            return french.DateTimeFormat.GetDayName(date.DayOfWeek);
        }
    }
}
