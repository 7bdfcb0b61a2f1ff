using System;
using System.Collections.Generic;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Structs;
using VALREVEX.Service.CommEvent;
using VALREVEX.Service.MonitorEvent;
using VALREVEX.Service.DebugEvent;

using Tuple = System.Tuple<System.DateTime, uint, string>;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// Interface to the Server object
    /// </summary>
    public interface IServer : IDisposable
    {
        /// <summary>
        /// Raised when the server's signature changes. Readers can re-read data only after this
        /// event instead of polling.
        /// </summary>
        event SignatureChangedEventHandler SignatureChanged;
        /// <summary>
        /// Raised when the modem connection state changes. The states are those in
        /// ModemConnectStatus.
        /// </summary>
        event ModemStateChangedEventHandler ModemStateChanged;
        /// <summary>
        /// Raised when a server service fails. ErrorMessages may hold the matching entry.
        /// </summary>
        event ServiceFailedEventHandler ServiceFailed;
        /// <summary>
        /// Carries text for the terminal console window.
        /// </summary>
        event TextToConsoleEventHandler TextToConsole;
        /// <summary>
        /// Mirrors the endpoint read and write events of IMonitor, with the same address and data
        /// string pair.
        /// </summary>
        event ReadEndpointHandler ReadEndpoint;
        event WriteEndpointHandler WriteEndpoint;

        /// <summary>
        /// Gets language ID
        /// </summary>
        ushort LangID { get; }

        /// <summary>
        /// Gets/Sets language setting
        /// </summary>
        ushort LangSetting { get; set; }

        /// <summary>
        /// Gets/Sets VSA connection status
        /// </summary>
        bool VSAConnected { get; set; }

        /// <summary>
        /// Indicates if user must select a network route to enter discovery mode and to logon
        /// </summary>
        bool MustSelectNetworkRoute { get; }

        /// <summary>
        /// Gets/Sets the NetworkRoute structure
        /// </summary>
        NetworkRoute NetworkRoute { get; set; }

        /// <summary>
        /// Determines if ThisIs247PC has been set
        /// </summary>
        bool ThisIs247PCHasBeenSet { get; }

        /// <summary>
        /// Gets/Sets ThisIs247PC indicator
        /// </summary>
        bool ThisIs247PC { get; set; }

        /// <summary>
        /// Gets/Sets ResourceAutoClose indicator
        /// </summary>
        bool ResourceAutoClose { get; set; }

        /// <summary>
        /// Gets / Sets Remote Data Port
        /// </summary>
        uint RemoteDataPort { get; set; }

        /// <summary>
        /// Gets / Sets Synchronization port
        /// </summary>
        uint SynchronizationPort { get; set; }

        /// <summary>
        /// Gets enumeration of error messages
        /// </summary>
        IEnumerable<Tuple> ErrorMessages { get; }

        /// <summary>
        /// Time of the last change to the entity tree. Compare it with a cached value to tell
        /// whether Root must be walked again.
        /// </summary>
        DateTime EntityLastChanged { get; }

        /// <summary>
        /// Time of the last change to any entity's operational or alarm state. It is kept apart
        /// from EntityLastChanged so that a state change does not force a full rebuild of the tree.
        /// </summary>
        DateTime EntityStateLastChanged { get; }

        /// <summary>
        /// Gets / Sets root physical entity
        /// </summary>
        IPhysicalEntity Root { get; }

        /// <summary>
        /// Gets entity by physical ID
        /// </summary>
        /// <param name="PhysicalID">The physical ID - unified between Server and Client</param>
        /// <returns></returns>
        IPhysicalEntity GetEntityByID(int PhysicalID);

        /// <summary>
        /// Maps a numeric unit type to its display name. The keys are the same numbers as
        /// WritePermission.UnitType and the type byte from IPort.GetProperties.
        /// </summary>
        IDictionary<uint, string> UnitTypes { get; }

        /// <summary>
        /// Sets datapoint value
        /// </summary>
        /// <param name="UnitID">Unit id</param>
        /// <param name="GroupIndex">Group index</param>
        /// <param name="DatapointIndex">Datapoint index</param>
        /// <param name="ItemIndex">Item index</param>
        /// <param name="SessionID">Session indentifier</param>
        /// <param name="newVal">New value</param>
        void SetDatapointValue(ulong UnitID, uint GroupIndex, uint DatapointIndex, uint ItemIndex, int SessionID, string newVal);

        /// <summary>
        /// Reset configuration/software update mode aand time.  Called by Client when leave Config/direval mode.
        /// </summary>
        void ConfigureDone(bool updatePhysLoc = false);

        /// <summary>
        /// Create config session
        /// </summary>
        /// <param name="Domain">Domain</param>
        /// <param name="User">User name</param>
        /// <param name="Psw">Password</param>
        /// <param name="Seconds">Number of seconds</param>
        /// <returns>Session identifier, Group identifier</returns>
        Tuple<int, int> CreateConfigSession(string Domain, string User, string Psw, uint Seconds);

        /// <summary>
        /// Create config session
        /// </summary>
        /// <param name="User">User name</param>
        /// <param name="Psw">Password</param>
        /// <param name="Seconds">Number of seconds</param>
        /// <returns>Session identifier</returns>
        int CreateConfigSessionOld(string User, ulong Psw, uint Seconds);

        /// <summary>
        /// Determines if specified session is admin session
        /// </summary>
        /// <param name="SessionID">Session identifier</param>
        bool IsAdminSession(int SessionID);

        /// <summary>
        /// Gets session ID
        /// </summary>
        int SessionID { get; }

        /// <summary>
        /// Gets session user
        /// </summary>
        string SessionUser { get; }

        /// <summary>
        /// Kill config session
        /// </summary>
        /// <remarks> Sets Config Session ID and expiration time to 0.</remarks>
        void KillConfigSession();

        /// <summary>
        /// Gets Config Session expiration time
        /// </summary>
        DateTime SessionExpireTime { get; }

        /// <summary>
        /// Determines if specified session is discovery session
        /// </summary>
        /// <param name="SessionID">Session identifier</param>
        bool IsDiscoverEnabledSession(int SessionID);

        /// <summary>
        /// Logs new event to activity log file
        /// </summary>
        /// <param name="actionType">Action type</param>
        /// <param name="Description">Description</param>
        /// <param name="Details">Details</param>
        void LogActivity(ActionType action, string Description, string Details);

        /// <summary>
        /// User and group store. Its calls take a SessionID checked against the sessions created
        /// here.
        /// </summary>
        IPassport Passport { get; }

        /// <summary>
        /// Gets signature
        /// </summary>
        uint Signature { get; }

        /// <summary>
        /// Each signature below covers one data set, so a reader re-fetches only the set whose
        /// value differs from the one it last saw.
        /// </summary>
        uint InventorySignature { get; }

        /// <summary>
        /// Signature of the active alarm list returned by GetActiveAlarms.
        /// </summary>
        uint ActiveAlarmSignature { get; }

        /// <summary>
        /// Signature of the activity history.
        /// </summary>
        uint ActivitySignature { get; }

        /// <summary>
        /// Signature of the alarm log.
        /// </summary>
        uint AlarmLogSignature { get; }

        /// <summary>
        /// Signature of the alarm history returned by HistoricalAlarms.
        /// </summary>
        uint AlarmHistorySignature { get; }

        /// <summary>
        /// Signature of the info data set.
        /// </summary>
        uint InfoSignature { get; }

        /// <summary>
        /// Signature of the local connection and port data behind Ports.
        /// </summary>
        uint LocalConnectionSignature { get; }

        /// <summary>
        /// Signature of the VSA license data.
        /// </summary>
        uint VsaLicenseSignature { get; }

        /// <summary>
        /// Signature of ErrorMessages.
        /// </summary>
        uint ErrorMessageSignature { get; }

        /// <summary>
        /// Direct access to the Synchro object
        /// </summary>
        ISynchro Synchro { get; }

        /// <summary>
        /// Gets Ports
        /// </summary>
        IDictionary<uint, IPort> Ports { get; }

        /// <summary>
        /// Creates local port access objects
        /// </summary>
        void RefreshPorts();

        /// <summary>
        /// Enables/Disables a local port
        /// </summary>
        /// <param name="PortNo">Port identifier; 16 represents modem port</param>
        /// <param name="Enable">true to enable</param>
        /// <param name="Vsa">true for VSA</param>
        /// <param name="Address">Local port identifier; IP address or COM port name
        ///                       for 16 port use COMxx or [ip:]port
        ///                       for other ports use [ip[:port]]</param>
        void SetLocalPort(byte PortNo, bool Enable, bool Vsa, string Address);

        /// <summary>
        /// Removes a local port
        /// </summary>
        /// <param name="PortNo">Port number</param>
        void RemoveLocalPort(byte PortNo);

        /// <summary>
        /// Get COM port connected modem lines
        /// </summary>
        IDictionary<uint, string> ModemLines { get; }

        /// <summary>
        /// Retrieves Comm port information
        /// </summary>
        /// <returns>Enumeration of structures containing Comm port information</returns>
        IEnumerable<int> GetComPorts();

        /// <summary>
        /// Request node scan/discovery . Throw ApplicationException if fails.
        /// </summary>
        /// <param name="Erase">erase existing node discovery information</param>
        /// <param name="Rediscover">Rediscover/Reresolve existing node discovery information </param>
        /// <param name="Traffic">Get traffic information</param>
        /// <param name="SessionID">Session Identifier</param>
        void QueueDiscovery(bool Erase, bool Rediscover, bool Traffic, string Range, int SessionID);

        /// <summary>
        /// Set discovery state
        /// </summary>
        /// <param name="id">discovery record id</param>
        /// <param name="state">discovery state</param>
        /// <param name="SessionID">Session Identifier</param>
        void SetDiscoveryState(uint id, DiscoveryState state, int SessionID);

        /// <summary>
        /// Gets Discovery state last changed
        /// </summary>
        DateTime DiscoveryStateLastChanged { get; }

        /// <summary>
        /// Gets enumeration of discovery information
        /// </summary>
        /// <returns>Structure containing discovery information </returns>
        IEnumerable<Discovery> Discoveries();

        /// <summary>
        /// Gets indication if this platform supports discovery
        /// </summary>
        /// <returns></returns>
        bool SupportsDiscovery();

        /// <summary>
        /// Set node scan enable flag
        /// </summary>
        bool CDAXNodeScanEnable { get; set; }

        /// <summary>
        /// Is node scan in progress
        /// </summary>
        bool CDAXNodeScanInProgress { get; }

        /// <summary>
        /// Returns the number of units done since the node scan begun
        /// </summary>
        int CDAXNodeScanUnitsDone { get; }

        /// <summary>
        /// Returns an array of Active Alarms
        /// </summary>
        /// <param name="StartNodeID"></param>
        /// <param name="EndNodeID"></param>
        IEnumerable<IAlarm> GetActiveAlarms(ulong StartNodeID, ulong EndNodeID);

        /// <summary>
        /// Returns an array of History Alarms
        /// </summary>
        IEnumerable<IAlarm> HistoricalAlarms(ulong StartNodeID, ulong EndNodeID, DateTime Start, DateTime End, bool GroupRepeating);

        /// <summary>
        /// Returns an array of History Activities
        /// </summary>
        IEnumerable<IActivity> HistoricalActivities(ulong StartNodeID, ulong EndNodeID, DateTime StartDate, DateTime EndDate);

        /// <summary>
        /// Returns an array of DateTimes for which there exists data for AlarmsLog, AlarmsArchive or Activity
        /// </summary>
        /// <param name="Type"></param>
        IEnumerable<DateTime> HistoryDays(byte Type);

        /// <summary>
        /// Gets alarm count
        /// </summary>
        uint AlarmCount { get; }

        /// <summary>
        /// Gets SNMP engine ID
        /// </summary>
        string SnmpCurrentEngineID { get; }

        /// <summary>
        /// Gets SNMP current engine boots
        /// </summary>
        uint SnmpEngineBoots { get; }

        /// <summary>
        /// Gets / Sets SNMP configured engine id
        /// </summary>
        string SnmpEngineID { get; set; }

        /// <summary>
        /// Gets / Sets indicator to enable SNMPv2
        /// </summary>
        bool SnmpV2Enabled { get; set; }

        /// <summary>
        /// Gets / Sets the SNMPv2 community string
        /// </summary>
        string SnmpV2Community { get; set; }

        /// <summary>
        /// Gets / Sets indicator to enable SNMPv3
        /// </summary>
        bool SnmpV3Enabled { get; set; }

        /// <summary>
        /// Gets / Sets SNMPv3 user list
        /// </summary>
        string SnmpV3User { get; set; }

        /// <summary>
        /// Gets / Sets indicator to enable traps
        /// </summary>
        bool SnmpTrapsEnabled { get; set; }

        /// <summary>
        /// Gets / Sets comma delimitered trap destination strings
        /// </summary>
        string SnmpTrapDestinations { get; set; }

        /// <summary>
        /// Gets configuration encoding helper
        /// </summary>
        ISnmpConfigurationEncoding SnmpConfigurationEncoding { get; }

        /// <summary>
        /// Gets LogFile interface
        /// </summary>
        ILogProvider LogFile { get; }

        /// <summary>
        /// Gets the DebugXml as an XML formatted string
        /// </summary>
        string DebugXML { get; }
    }
}
