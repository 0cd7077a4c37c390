/*
 * Checks the weekly opening rules parsed from a reader-by-reader text. It tests which weekday and
 * time ranges open which reader, and the separate holiday ranges. It also checks that printing the
 * rules gives back the same text.
 */
using System;
using MIVENIX;
using Xunit;

namespace Tests
{
    public class AccesHebdoTests
    {
        [Fact]
        public void WeeklyRulesTellWhetherADayAndTimeIsInside()
        {
            string text = "lecteur:1|lun,08:00-12:00,14:00-18:00/ferie,10:00-11:00/[lecteur:2|mar,08:00-09:00/dim,09:00-10:00/[";
            AccesHebdoLecteurList rules = new AccesHebdoLecteurList(text);
            // 1 January 2024 is a Monday, so AddDays(1) is a Tuesday and AddDays(6) a Sunday. Both
            // ends of a range, 08:00 and 18:00, count as inside.
            DateTime monday = new DateTime(2024, 1, 1);

            Assert.True(rules.jourHeureOpenOnLecteur(monday.AddHours(8), 1));
            Assert.True(rules.jourHeureOpenOnLecteur(monday.AddHours(18), 1));
            Assert.False(rules.jourHeureOpenOnLecteur(monday.AddHours(13), 1));
            Assert.False(rules.jourHeureOpenOnLecteur(monday.AddDays(1).AddHours(8.5), 1));
            Assert.True(rules.jourHeureOpenOnLecteur(monday.AddDays(1).AddHours(8.5), 2));
            Assert.True(rules.jourHeureOpenOnLecteur(monday.AddDays(6).AddHours(9.5), 2));
            Assert.False(rules.jourHeureOpenOnLecteur(monday.AddHours(9), 2));
            Assert.False(rules.jourHeureOpenOnLecteur(monday.AddHours(9), 3));
            Assert.True(rules.list[0].OKferie(monday.AddHours(10.5)));
            Assert.False(rules.list[0].OKferie(monday.AddHours(9)));
            Assert.Equal(text, rules.ToString());
        }
    }
}
