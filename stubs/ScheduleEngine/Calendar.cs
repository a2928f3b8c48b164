// Stand-in for the host scheduling engine's calendars (the engine is a desktop program that is not
// here): working periods built from weekly shifts, less the periods the input file takes off.
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;

namespace ScheduleEngine
{
    public class Shift
    {
        /// <summary>
        /// Days of the week (0 = Sunday); an empty list means every day.
        /// </summary>
        public List<int> Days = new List<int>();
        public TimeSpan Start;
        public TimeSpan End;
    }

    public class Period
    {
        public DateTime Start;
        public DateTime End;
        /// <summary>
        /// The share of the capacity in use in the period, in percent: all of it for a period off
        /// or busy, unless the busy function says less.
        /// </summary>
        public double Used = 100;
    }

    public class AvailableTime : IAvailableTime
    {
        public AvailableTime(DateTime start, DateTime end, double count)
        {
            StartTime = start;
            EndTime = end;
            Count = count;
        }

        /// <summary>
        /// The share of the capacity available in the period, in percent.
        /// </summary>
        public double Count { get; private set; }
        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }
    }

    /// <summary>
    /// A calendar: the periods of its shifts, less its days off, less the periods a busy function
    /// names (for a resource: where too few of it are free; for a machine: what its schedule fills).
    /// A period only partly in use stays, with the share left as its Count.
    /// </summary>
    public class Calendar : IAvailableTimeList
    {
        private const int SearchDays = 400;
        public List<Shift> Shifts = new List<Shift>();
        public List<Period> Off = new List<Period>();
        public DateTime Origin;
        public Func<DateTime, DateTime, IEnumerable<Period>> Busy = (s, e) => Enumerable.Empty<Period>();

        public Calendar With(Func<DateTime, DateTime, IEnumerable<Period>> busy)
        {
            return new Calendar { Shifts = Shifts, Off = Off, Origin = Origin, Busy = busy };
        }

        /// <summary>
        /// The working periods of one day, in order, with the periods off and busy taken out.
        /// </summary>
        public List<Period> PeriodsOfDay(DateTime day)
        {
            List<Period> result = new List<Period>();
            foreach (Shift shift in Shifts.Where(x => x.Days.Count == 0 || x.Days.Contains((int)day.DayOfWeek)).OrderBy(x => x.Start))
            {
                DateTime start = day.Date + shift.Start;
                DateTime end = day.Date + shift.End;
                if (end <= start)
                {
                    end = end.AddDays(1);
                }
                result.Add(new Period { Start = start, End = end, Used = 0 });
            }
            foreach (Period off in Off.Concat(result.Count > 0 ? Busy(result.First().Start, result.Last().End) : Enumerable.Empty<Period>()).ToList())
            {
                result = result.SelectMany(p => Subtract(p, off)).ToList();
            }
            return result;
        }

        private static IEnumerable<Period> Subtract(Period p, Period off)
        {
            if (off.End <= p.Start || off.Start >= p.End)
            {
                yield return p;
                yield break;
            }
            if (off.Start > p.Start)
            {
                yield return new Period { Start = p.Start, End = off.Start, Used = p.Used };
            }
            if (p.Used + off.Used < 100)
            {
                yield return new Period { Start = off.Start > p.Start ? off.Start : p.Start, End = off.End < p.End ? off.End : p.End, Used = p.Used + off.Used };
            }
            if (off.End < p.End)
            {
                yield return new Period { Start = off.End, End = p.End, Used = p.Used };
            }
        }

        /// <summary>
        /// How much of the usages is in use, in each stretch of [start, end) between their starts
        /// and ends.
        /// </summary>
        public static IEnumerable<KeyValuePair<Period, double>> InUse(IEnumerable<KeyValuePair<Period, double>> all, DateTime start, DateTime end)
        {
            List<KeyValuePair<Period, double>> usages = all.Where(x => x.Key.Start < end && x.Key.End > start).ToList();
            List<DateTime> times = usages.SelectMany(x => new[] { x.Key.Start, x.Key.End }).Where(t => t > start && t < end).Concat(new[] { start, end }).Distinct().OrderBy(t => t).ToList();
            for (int i = 0; i + 1 < times.Count; i++)
            {
                yield return new KeyValuePair<Period, double>(new Period { Start = times[i], End = times[i + 1] }, usages.Where(x => x.Key.Start <= times[i] && times[i] < x.Key.End).Sum(x => x.Value));
            }
        }

        public IAvailableTime GetNextAvailableTime()
        {
            return GetNextAvailableTimeAfterTime(Origin);
        }

        /// <summary>
        /// The period that holds BaseTime, from BaseTime on, or else the next period; null when none
        /// comes within the search range.
        /// </summary>
        public IAvailableTime GetNextAvailableTimeAfterTime(DateTime BaseTime)
        {
            for (int i = -1; i < SearchDays; i++)
            {
                Period p = PeriodsOfDay(BaseTime.Date.AddDays(i)).FirstOrDefault(x => x.End > BaseTime);
                if (p != null)
                {
                    return new AvailableTime(p.Start > BaseTime ? p.Start : BaseTime, p.End, 100 - p.Used);
                }
            }
            return null;
        }

        /// <summary>
        /// The same search on the calendar alone, without the busy periods.
        /// </summary>
        public IAvailableTime GetNextAvailableTimeAfterTimeOnClean(DateTime BaseTime)
        {
            return With((s, e) => Enumerable.Empty<Period>()).GetNextAvailableTimeAfterTime(BaseTime);
        }

        /// <summary>
        /// The period that holds the time just before BaseTime, up to BaseTime, or else the period
        /// before; null when none comes within the search range.
        /// </summary>
        public IAvailableTime GetPrevAvailableTimeBeforeTime(DateTime BaseTime)
        {
            for (int i = 0; i > -SearchDays; i--)
            {
                Period p = PeriodsOfDay(BaseTime.Date.AddDays(i)).LastOrDefault(x => x.Start < BaseTime);
                if (p != null)
                {
                    return new AvailableTime(p.Start, p.End < BaseTime ? p.End : BaseTime, 100 - p.Used);
                }
            }
            return null;
        }

        public bool IsWorkingAt(DateTime time)
        {
            return PeriodsOfDay(time.Date).Concat(PeriodsOfDay(time.Date.AddDays(-1))).Any(x => x.Start <= time && time < x.End);
        }
    }
}
