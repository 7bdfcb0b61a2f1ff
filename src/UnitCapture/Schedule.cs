/*
 * Describes when a capture should run: a frequency and a time of day, plus weekday, week-of-month
 * and zero-based month fields that only some frequencies read. Definition.IsRunScheduled evaluates
 * it, and ToString turns it into a readable sentence. Weekday values follow System.DayOfWeek
 * numbering, with Sunday as 0.
 */
using System;

namespace VALREVEX.UnitCapture
{
    [System.Xml.Serialization.XmlRoot("Schedule")]
    public class Schedule
    {
        /// <summary>
        /// Defaults to a single run at midnight on 1970-01-01, with MonthOfYear left at 0, which
        /// means January.
        /// </summary>
        public Schedule()
        {
            Frequency = FrequencyType.Once;
            WeekOfMonth = 0;
            DayOfWeek = 0;
            Time = new DateTime(1970, 1, 1);
        }

        /// <summary>
        /// Copies the fields one by one.
        /// </summary>
        public Schedule(Schedule schedule)
        {
            // Every field is a value type, so the copy shares nothing with the source.
            Frequency = schedule.Frequency;
            WeekOfMonth = schedule.WeekOfMonth;
            DayOfWeek = schedule.DayOfWeek;
            MonthOfYear = schedule.MonthOfYear;
            Time = schedule.Time;
        }

        public override string ToString()
        {
            // "t" is the current culture's short time pattern, so the text depends on the
            // machine's settings.
            string t = Time.ToString("t");
            switch (Frequency)
            {
                case FrequencyType.Once:
                    return "Once on " + Time.ToShortDateString() + ", at " + t;
                case FrequencyType.Daily:
                    return "Daily, at " + t;
                case FrequencyType.Weekly:
                    return "Weekly on " + ((System.DayOfWeek)DayOfWeek).ToString() + ", at " + t;
                case FrequencyType.Monthly:
                    return "Monthly on the " + DayOfMonthText(WeekOfMonth, DayOfWeek) + ", at " + t;
                case FrequencyType.Yearly:
                    // The fixed year only serves to get the localized month name; MonthOfYear 2
                    // gives March. A MonthOfYear outside 0–11 throws here.
                    return "Yearly on the " + DayOfMonthText(WeekOfMonth, DayOfWeek) + " of " + new DateTime(2000, MonthOfYear + 1, 1).ToString("MMMM") + ", at " + t;
                default:
                    return "(error)";
            }
        }

        private string DayOfMonthText(int theWeek, int theDay)
        {
            string day = ((System.DayOfWeek)theDay).ToString();
            // The modulo folds 5 back to "first". A negative week leaves a negative remainder and
            // falls to "(error)".
            switch (theWeek % 5)
            {
                case 0:
                    return "first " + day;
                case 1:
                    return "second " + day;
                case 2:
                    return "third " + day;
                case 3:
                    return "fourth " + day;
                case 4:
                    return "last " + day;
                default:
                    return "(error)";
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public FrequencyType Frequency { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int DayOfWeek { get; set; }

        /// <summary>
        /// 0 to 3 pick the first to fourth such weekday, and 4 picks the last. IsRunScheduled
        /// rejects anything outside 0–4.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public int WeekOfMonth { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int MonthOfYear { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public DateTime Time { get; set; }

        public enum FrequencyType
        {
            Once = 0,
            Daily = 1,
            Weekly = 2,
            Monthly = 3,
            Yearly = 4
        }

    }
}
