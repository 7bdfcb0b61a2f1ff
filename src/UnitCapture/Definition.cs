/*
 * Holds one capture job's settings (name, comments, data choice, selected networks and a schedule)
 * in XML-serializable form, and decides when the job is due. IsRunScheduled finds the most recent
 * scheduled occurrence at or before the check time. It accepts that occurrence only when
 * LastFinishedRun, ScheduleCutoffTime and SchedulePostponeToTime allow it. DefinitionIDComparer
 * treats definitions with the same ID as equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALREVEX.UnitCapture
{
    [System.Xml.Serialization.XmlRoot("Definition")]
    public class Definition
    {
        /// <summary>
        /// LastFinishedRun and SchedulePostponeToTime start at 1970-01-01, so they do not hold back
        /// a run. ScheduleCutoffTime starts at the moment of construction, so only occurrences
        /// after creation can trigger.
        /// </summary>
        public Definition()
        {
            Comments = "";
            DataToSave = DataToSaveType.Both;
            GenerateNewID();
            Name = "";
            Schedule = new Schedule();
            Scheduled = false;
            EntityList = new List<Network>();
            LastFinishedRun = new DateTime(1970, 1, 1);
            ScheduleCutoffTime = DateTime.Now;
            SchedulePostponeToTime = new DateTime(1970, 1, 1);
        }

        /// <summary>
        /// Keeps the source's ID, so the copy and the source match under DefinitionIDComparer. The
        /// schedule and the network tree are rebuilt through their copy constructors, so edits to
        /// the copy don't reach the source.
        /// </summary>
        public Definition(Definition capture)
        {
            Comments = capture.Comments;
            DataToSave = capture.DataToSave;
            ID = capture.ID;
            Name = capture.Name;
            Scheduled = capture.Scheduled;
            Schedule = new Schedule(capture.Schedule);
            EntityList = capture.EntityList.Select(net => new Network(net)).ToList();
            LastFinishedRun = capture.LastFinishedRun;
            ScheduleCutoffTime = capture.ScheduleCutoffTime;
            SchedulePostponeToTime = capture.SchedulePostponeToTime;
        }

        public void GenerateNewID()
        {
            ID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// A DayOfWeek outside 0–6, a MonthOfYear outside 0–11 or a WeekOfMonth outside 0–4 makes
        /// the result false, even for frequencies that never read those fields.
        /// </summary>
        public bool IsRunScheduled(DateTime CheckTime)
        {
            Schedule schedule = Schedule;
            if (!Scheduled || schedule == null) return false;
            if (schedule.DayOfWeek < 0 || schedule.DayOfWeek > 6) return false;
            if (schedule.MonthOfYear < 0 || schedule.MonthOfYear > 11) return false;
            if (schedule.WeekOfMonth < 0 || schedule.WeekOfMonth > 4) return false;

            // Isolate Time portion so that recurring runs will match even if seconds dont match up
            DateTime comparetime = CheckTime;
            DateTime prevrun = new DateTime(comparetime.Year, comparetime.Month, comparetime.Day, schedule.Time.Hour, schedule.Time.Minute, schedule.Time.Second);

            switch (schedule.Frequency)
            {
                case Schedule.FrequencyType.Once:
                    prevrun = schedule.Time;
                    break;

                case Schedule.FrequencyType.Daily:
                    // Example: at 01:30 on the 10th with a 02:00 schedule, the last occurrence is
                    // 02:00 on the 9th.
                    if (prevrun > comparetime) prevrun -= new TimeSpan(1, 0, 0, 0);
                    break;

                case Schedule.FrequencyType.Weekly:
                    {
                        // Both sides number days with Sunday as 0. Checking on Wednesday (3) for
                        // Friday (5) gives -2, which is raised to 5, so the base moves back to
                        // last Friday. On the scheduled day itself, before the run time, it goes
                        // back a full week.
                        int days = (int)(comparetime.DayOfWeek - schedule.DayOfWeek);
                        if (days < 0 || (days == 0 && prevrun > comparetime)) days += 7;
                        prevrun -= new TimeSpan(days, 0, 0, 0);
                    }
                    break;

                case Schedule.FrequencyType.Monthly:
                    {
                        // Tries this month first, then the previous one if this month's occurrence
                        // is still ahead. Going back from January wraps to December of the
                        // previous year.
                        for (int i = 0; i <= 1; i++)
                        {
                            int m = comparetime.Month - i;
                            int y = comparetime.Year;
                            if (m <= 0)
                            {
                                m += 12;
                                y--;
                            }

                            int d = Utility.GetDayOfMonth(y, m, schedule.DayOfWeek, schedule.WeekOfMonth);
                            prevrun = new DateTime(y, m, d, schedule.Time.Hour, schedule.Time.Minute, schedule.Time.Second);
                            if (prevrun <= comparetime) break;
                        }
                    }
                    break;

                case Schedule.FrequencyType.Yearly:
                    {
                        for (int i = 0; i <= 1; i++)
                        {
                            int y = comparetime.Year - i;
                            // MonthOfYear is zero-based, while DateTime months run from 1 to 12.
                            int m = schedule.MonthOfYear + 1;

                            int d = Utility.GetDayOfMonth(y, m, schedule.DayOfWeek, schedule.WeekOfMonth);
                            prevrun = new DateTime(y, m, d, schedule.Time.Hour, schedule.Time.Minute, schedule.Time.Second);
                            if (prevrun <= comparetime) break;
                        }
                    }
                    break;
            }
            // An occurrence fires only once. It must be after the last finished run and after the
            // cutoff, and not in the future, and the postpone time must have been reached.
            return prevrun > LastFinishedRun && prevrun > ScheduleCutoffTime && prevrun <= CheckTime && CheckTime >= SchedulePostponeToTime;
        }

        [System.Xml.Serialization.XmlAttribute]
        public string ID { get; set; }

        [System.Xml.Serialization.XmlArray]
        public List<Network> EntityList { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public DataToSaveType DataToSave { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string Comments { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool Scheduled { get; set; }

        [System.Xml.Serialization.XmlElement]
        public Schedule Schedule { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public DateTime LastFinishedRun { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public DateTime ScheduleCutoffTime { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public DateTime SchedulePostponeToTime { get; set; }

        public enum DataToSaveType
        {
            UCFOnly = 0,
            TAOnly = 1,
            Both = 2,
        }
    }

    /// <summary>
    /// Matches definitions by ID alone; Queue.AddCapture uses it with Distinct to drop duplicates.
    /// A null ID throws.
    /// </summary>
    class DefinitionIDComparer : System.Collections.Generic.EqualityComparer<Definition>
    {
        public override bool Equals(Definition x, Definition y)
        {
            return x.ID.Equals(y.ID);
        }
        public override int GetHashCode(Definition obj)
        {
            return obj.ID.GetHashCode();
        }
    }

}
