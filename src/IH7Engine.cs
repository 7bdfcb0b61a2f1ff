using System;
using VALREVEX.Service.Data;

namespace VALREVEX
{
    /// <summary>
    /// Main interface for the engine
    /// </summary>
    public interface IH7Engine : IDisposable
    {
        /// <summary>
        /// Runs the Alarm Ack and Timing Source window
        /// </summary>
        void ShowPortConnections();
        /// <summary>
        /// Runs the Active Service Connection window
        /// </summary>
        void ShowActiveServices();
        /// <summary>
        /// Runs the Options Dialog
        /// </summary>
        void ShowOptions();
        /// <summary>
        /// Gets or Sets the Alarm Sound Status on the Client Form
        /// </summary>
        bool AlarmsSound { get; set; }
        /// <summary>
        /// Gets or Sets the Persist Alarm Sound
        /// </summary>
        bool PersistAlarmsSound { get; set; }
        /// <summary>
        /// Gets or Sets the BT Synchro Unit for this System
        /// </summary>
        Service.Data.ISynchro BTSynchro { get; set; }
        /// <summary>
        /// Gets or Sets the Client Form (UI)
        /// </summary>
        IClientForm ClientForm { get; set; }
    }

    /// <summary>
    /// Interface for logging events. Implementations wrap an EventLog object, using it if it exists or silently
    /// dropping the message otherwise.
    /// </summary>
    public interface ILogProvider : IDisposable
    {
        /// <summary>
        /// Writes a message adding it to an existing EventLog, or by creating a new EventLog if one does not exist. Creating
        /// a new log requires admin rights.
        /// </summary>
        /// <param name="message">Message to enter</param>
        /// <param name="type">Entry Type (Information, Warning, or Error)</param>
        void WriteEntry(String message, System.Diagnostics.EventLogEntryType type);
        /// <summary>
        /// Writes a debug message to EventLog if Debug Version. Otherwise, the method does nothing.
        /// </summary>
        /// <param name="message">Debug message</param>
        void DebugEntry(String message);
    }
}
