using System;
using VALREVEX.Service.Enums;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// A single entry read from a unit's activity log.
    /// </summary>
    public interface IActivity
    {
        /// <summary>
        /// return a Id of this activity log entry
        /// </summary>
        UInt64 ActivityLogID { get; }
        /// <summary>
        /// A H7 command type for the activity. If it is a login, it is a session type such as
        /// user, power, or admin.
        /// </summary>
        ActionType Action { get; }
        /// <summary>
        /// Date and time the activity began local time
        /// </summary>
        DateTime StartedAt { get; }
        /// <summary>
        /// Date and time the activity ended in local time
        /// </summary>
        DateTime EndedAt { get; }
        /// <summary>
        /// Node address in A.B.C format
        /// </summary>
        String Address { get; }
        /// <summary>
        /// Name of the unit that recorded the activity
        /// </summary>
        String Unit { get; }
        /// <summary>
        /// Identifies the user who caused the activity
        /// </summary>
        String UserID { get; }
        /// <summary>
        /// Was the user logged in to the port (serves become hidden because
        /// a user at the unit is changing the same data)
        /// </summary>
        bool Local { get; }
        /// <summary>
        /// Enumeration indicating if an action was successful in completion or not
        /// </summary>
        bool Successful { get; }
        /// <summary>
        /// General description of the action
        /// </summary>
        String Description { get; }
        /// <summary>
        /// Detailed information 
        /// </summary>
        String Details { get; }
        /// <summary>
        /// TCP/IP address if the action was taken by the CSSU.
        /// </summary>
        UInt32 IP { get; }
        /// <summary>
        /// Node ID in the Inventory database
        /// </summary>
        UInt64 NodeID { get; }
    };
}
