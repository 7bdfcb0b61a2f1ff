/*
 * Checks when Definition.IsRunScheduled considers a capture due. It takes the latest occurrence of
 * the schedule at or before the given time and compares it with the last finished run, the cutoff
 * and any postponement. Utility.GetDayOfMonth turns a weekday and a week index into a date, and
 * Schedule.ToString renders the schedule as text. The constructor switches the thread to the
 * invariant culture so dates and names render the same everywhere, and Dispose restores the
 * culture captured before the switch.
 */
using System;
using System.Globalization;
using System.Threading;
using VALREVEX.UnitCapture;
using Xunit;

namespace VALREVEX.Tests
{
    public class ScheduleTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the culture from
        /// before the switch.
        /// </summary>
        private readonly CultureInfo m_culture = Thread.CurrentThread.CurrentCulture;

        public ScheduleTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = m_culture;
        }

        /// <summary>
        /// Only the hour of Time matters for recurring frequencies, and the 2020 cutoff lies well
        /// before every check. DayOfWeek counts from Sunday as 0, WeekOfMonth counts from 0 for the
        /// first week with 4 for the last, and MonthOfYear counts from 0 for January.
        /// </summary>
        private static Definition Scheduled(Schedule.FrequencyType frequency, int hour, int dayOfWeek = 0, int week = 0, int month = 0)
        {
            return new Definition
            {
                Scheduled = true,
                ScheduleCutoffTime = new DateTime(2020, 1, 1),
                Schedule = new Schedule { Frequency = frequency, Time = new DateTime(1970, 1, 1, hour, 0, 0), DayOfWeek = dayOfWeek, WeekOfMonth = week, MonthOfYear = month }
            };
        }

        [Fact]
        public void CaptureSchedulesJob()
        {
            // The third Friday of June 2026 is the 19th.
            var yearly = Scheduled(Schedule.FrequencyType.Yearly, 8, 5, 2, 5);
            yearly.Name = "Backbone";
            yearly.LastFinishedRun = new DateTime(2026, 2, 1);

            // The copy keeps the ID, name, schedule and last run: with a run in February, the June
            // occurrence is still due.
            var copy = new Definition(yearly);

            Assert.Equal(yearly.ID, copy.ID);
            Assert.Equal("Backbone", copy.Name);
            Assert.Equal("Yearly on the third Friday of June, at 08:00", copy.Schedule.ToString());
            // One minute before 08:00 on the 19th, the latest occurrence is still last year's,
            // which comes before the February run.
            Assert.False(copy.IsRunScheduled(new DateTime(2026, 6, 19, 7, 59, 0)));
            Assert.True(copy.IsRunScheduled(new DateTime(2026, 6, 19, 8, 0, 0)));
            // GetDayOfMonth counts months from 1, unlike MonthOfYear, so 6 here is June.
            Assert.Equal(19, Utility.GetDayOfMonth(2026, 6, 5, 2));
        }

        [Fact]
        public void EachFrequencyFindsItsLatestOccurrence()
        {
            var check = new DateTime(2026, 12, 16, 10, 0, 0); // a Wednesday
            var once = Scheduled(Schedule.FrequencyType.Once, 0);
            // A Once schedule uses the full date in Time; two hours earlier that moment has not
            // come yet.
            once.Schedule.Time = new DateTime(2026, 12, 16, 9, 0, 0);
            Assert.True(once.IsRunScheduled(check));
            Assert.False(once.IsRunScheduled(check.AddHours(-2)));

            var daily = Scheduled(Schedule.FrequencyType.Daily, 11);
            // At 10:00 the latest occurrence is 11:00 on the 15th, which is before the 11:30 run.
            // An hour later, the 16th's occurrence is newer than the run.
            daily.LastFinishedRun = new DateTime(2026, 12, 15, 11, 30, 0);
            Assert.False(daily.IsRunScheduled(check));
            Assert.True(daily.IsRunScheduled(check.AddHours(1)));

            var weekly = Scheduled(Schedule.FrequencyType.Weekly, 8, 1);
            // Monday the 14th at 08:00 comes before the 09:00 run. Switched to Friday, the latest
            // occurrence is the 11th at 08:00, after the 07:00 run.
            weekly.LastFinishedRun = new DateTime(2026, 12, 14, 9, 0, 0);
            Assert.False(weekly.IsRunScheduled(check));
            Assert.True(weekly.IsRunScheduled(new DateTime(2026, 12, 21, 8, 0, 0)));
            weekly.Schedule.DayOfWeek = 5;
            weekly.LastFinishedRun = new DateTime(2026, 12, 11, 7, 0, 0);
            Assert.True(weekly.IsRunScheduled(check));

            // The first Monday of January 2027 is the 4th, so on the 2nd the December one counts.
            var monthly = Scheduled(Schedule.FrequencyType.Monthly, 8, 1);
            monthly.LastFinishedRun = new DateTime(2026, 12, 7, 7, 0, 0);
            Assert.True(monthly.IsRunScheduled(new DateTime(2027, 1, 2)));
            monthly.LastFinishedRun = new DateTime(2026, 12, 7, 9, 0, 0);
            Assert.False(monthly.IsRunScheduled(new DateTime(2027, 1, 2)));

            // December's last Sunday is the 28th in 2025 and the 27th in 2026. On the 26th the
            // latest occurrence is the 2025 one, already run at 09:00.
            var yearly = Scheduled(Schedule.FrequencyType.Yearly, 8, 0, 4, 11);
            yearly.LastFinishedRun = new DateTime(2025, 12, 28, 9, 0, 0);
            Assert.False(yearly.IsRunScheduled(new DateTime(2026, 12, 26)));
            Assert.True(yearly.IsRunScheduled(new DateTime(2026, 12, 27, 8, 0, 0)));
        }

        [Fact]
        public void CutoffPostponeAndRangesHoldARunBack()
        {
            var check = new DateTime(2026, 12, 16, 10, 0, 0);
            var daily = Scheduled(Schedule.FrequencyType.Daily, 9);
            Assert.True(daily.IsRunScheduled(check));

            // A cutoff equal to the 09:00 occurrence already holds it back.
            daily.ScheduleCutoffTime = new DateTime(2026, 12, 16, 9, 0, 0);
            Assert.False(daily.IsRunScheduled(check));
            daily.ScheduleCutoffTime = new DateTime(2020, 1, 1);

            // Postponement holds the run back until the postpone time itself is reached.
            daily.SchedulePostponeToTime = check.AddMinutes(1);
            Assert.False(daily.IsRunScheduled(check));
            Assert.True(daily.IsRunScheduled(check.AddMinutes(1)));

            daily.Scheduled = false;
            Assert.False(daily.IsRunScheduled(check));
            // Daily schedules do not use these fields, yet a day of 7, a week of 5 or a month of
            // 12 still blocks the run.
            Assert.False(Scheduled(Schedule.FrequencyType.Daily, 9, 7).IsRunScheduled(check));
            Assert.False(Scheduled(Schedule.FrequencyType.Daily, 9, 0, 5).IsRunScheduled(check));
            Assert.False(Scheduled(Schedule.FrequencyType.Daily, 9, 0, 0, 12).IsRunScheduled(check));
            // A scheduled definition without a schedule is never due.
            Assert.False(new Definition { Scheduled = true, Schedule = null }.IsRunScheduled(check));
        }

        [Fact]
        public void DayOfMonthStepsBackFromPastTheEnd()
        {
            // December 2026 starts on a Tuesday.
            Assert.Equal(7, Utility.GetDayOfMonth(2026, 12, 1, 0));
            Assert.Equal(1, Utility.GetDayOfMonth(2026, 12, 2, 0));
            Assert.Equal(29, Utility.GetDayOfMonth(2026, 12, 2, 4));
            Assert.Equal(28, Utility.GetDayOfMonth(2026, 12, 1, 4));
            // Months must lie in 1 to 12, weekdays in 0 to 6 and week indexes in 0 to 4.
            Assert.Throws<ArgumentOutOfRangeException>(() => Utility.GetDayOfMonth(2026, 0, 1, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => Utility.GetDayOfMonth(2026, 13, 1, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => Utility.GetDayOfMonth(2026, 1, 7, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => Utility.GetDayOfMonth(2026, 1, -1, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => Utility.GetDayOfMonth(2026, 1, 1, 5));
        }

        [Fact]
        public void ScheduleTextPerFrequency()
        {
            // Frequency is left at its default, which renders as Once with the invariant
            // month/day/year date.
            var schedule = new Schedule { Time = new DateTime(2026, 12, 24, 18, 30, 0), DayOfWeek = 1, WeekOfMonth = 4 };
            Assert.Equal("Once on 12/24/2026, at 18:30", schedule.ToString());
            schedule.Frequency = Schedule.FrequencyType.Daily;
            Assert.Equal("Daily, at 18:30", schedule.ToString());
            schedule.Frequency = Schedule.FrequencyType.Weekly;
            Assert.Equal("Weekly on Monday, at 18:30", schedule.ToString());
            schedule.Frequency = Schedule.FrequencyType.Monthly;
            Assert.Equal("Monthly on the last Monday, at 18:30", schedule.ToString());
            // A week index of 6 reads as "second" and -1 as "(error)"; an unknown frequency
            // replaces the whole text.
            schedule.WeekOfMonth = 6;
            Assert.Equal("Monthly on the second Monday, at 18:30", schedule.ToString());
            schedule.WeekOfMonth = -1;
            Assert.Equal("Monthly on the (error), at 18:30", schedule.ToString());
            schedule.Frequency = (Schedule.FrequencyType)9;
            Assert.Equal("(error)", schedule.ToString());
        }
    }
}
