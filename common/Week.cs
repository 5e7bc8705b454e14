/*
 * Represents the seven days of a week that starts on a chosen weekday, Sunday by default, and
 * enumerates them from Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Universal.Common
{
    public class Week : IEnumerable<DateTime>
    {
        public DateTime Start { get; }
        public DayOfWeek FirstDayOfWeek { get; }

        public Week(DateTime date) : this(date, DayOfWeek.Sunday) { }

        public Week(DateTime date, DayOfWeek firstDayOfWeek)
        {
            FirstDayOfWeek = firstDayOfWeek;
            // Steps back to the most recent first day and drops the time: a Wednesday with Monday
            // first goes (3 - 1 + 7) % 7 = 2 days back.
            Start = date.Date.AddDays(-(((int)date.DayOfWeek - (int)firstDayOfWeek + 7) % 7));
        }

        public Week AddWeeks(int weeks) => new Week(Start.AddDays(7 * weeks), FirstDayOfWeek);

        public IEnumerator<DateTime> GetEnumerator()
        {
            for (int i = 0; i < 7; i++)
                yield return Start.AddDays(i);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
