using System;
using VALREVEX.Service.Enums;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// A single alarm log record; ClearedAt has meaning only when IsSet is false.
    /// </summary>
    public interface IAlarm
    {
        /// <summary>
        /// Get the log ID
        /// </summary>
        ulong AlarmLogID { get; }
        /// <summary>
        /// Gets the Id of the unit with the alarm condition
        /// </summary>
        ulong ID { get; }
        /// <summary>
        /// Gets the unit physical name
        /// </summary>
        String UnitPhysicalName { get; }
        /// <summary>
        /// Date the alarm was asserted
        /// </summary>
        DateTime SetAt { get; }
        /// <summary>
        /// Date the alarm was cleared/
        /// </summary>
        DateTime ClearedAt { get; }
        /// <summary>
        /// Is this alarm associated with this record asserted?
        /// </summary>
        bool IsSet { get; }
        /// <summary>
        /// Node address in A.B.C format
        /// </summary>
        String Address { get; }
        /// <summary>
        /// Indicates the type of unit had the alarm condition (a BTM-4 Unit)
        /// </summary>
        String UnitType { get; }
        /// <summary>
        /// An description of the alarm
        /// </summary>
        String Description { get; }
        /// <summary>
        /// The value of the alarm datapoint.
        /// </summary>
        String Value { get; }
        /// <summary>
        /// Get or sets the Priority of the alarm
        /// </summary>
        uint Priority { get; }
        /// <summary>
        /// Gets the repeat count of alarms.
        /// </summary>
        uint RepeatCount { get; }
    };
}
