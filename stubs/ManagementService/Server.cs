// Plain stand-in for the management service's objects: the server that the library's callers
// hand in. It holds the entity tree, the passport, the log, the discovery records and the
// datapoint writes it receives; it reaches no unit. Members no library job calls throw.
using System;
using System.Collections.Generic;
using System.Linq;
using VALREVEX;
using VALREVEX.Service.CommEvent;
using VALREVEX.Service.Data;
using VALREVEX.Service.Enums;
using VALREVEX.Service.MonitorEvent;
using VALREVEX.Service.Structs;

namespace ManagementService
{
    /// <summary>
    /// The management service as the library sees it.
    /// </summary>
    public class Server : IServer
    {
        public Server()
        {
            LogFile = new Log();
            DiscoveryList = new List<Discovery>();
            Writes = new List<Tuple<ulong, uint, uint, uint, int, string>>();
        }

        public IPhysicalEntity Root { get; set; }
        public int SessionID { get; set; }
        public IPassport Passport { get; set; }
        public ILogProvider LogFile { get; set; }

        /// <summary>
        /// The records that Discoveries returns.
        /// </summary>
        public List<Discovery> DiscoveryList { get; set; }

        /// <summary>
        /// Every SetDatapointValue call: unit, group, datapoint, item, session and value.
        /// </summary>
        public List<Tuple<ulong, uint, uint, uint, int, string>> Writes { get; private set; }

        private static IPhysicalEntity Find(IPhysicalEntity entity, int id)
        {
            if (entity == null || entity.PhysicalID == id)
                return entity;
            return entity.Children.Values.Select(child => Find(child, id)).FirstOrDefault(found => found != null);
        }

        public IPhysicalEntity GetEntityByID(int PhysicalID)
        {
            return Find(Root, PhysicalID);
        }

        public void SetDatapointValue(ulong UnitID, uint GroupIndex, uint DatapointIndex, uint ItemIndex, int SessionID, string newVal)
        {
            Writes.Add(Tuple.Create(UnitID, GroupIndex, DatapointIndex, ItemIndex, SessionID, newVal));
            var unit = GetEntityByID((int)UnitID) as UnitEntity;
            if (unit == null)
                throw new ArgumentOutOfRangeException("UnitID");
            unit.SetValue((int)GroupIndex, (int)DatapointIndex, (int)ItemIndex, newVal);
        }

        public IEnumerable<Discovery> Discoveries()
        {
            return DiscoveryList;
        }

        public void SetDiscoveryState(uint id, DiscoveryState state, int SessionID)
        {
            foreach (var discovery in DiscoveryList.Where(d => d.ID == id))
                discovery.State = state;
        }

        public event SignatureChangedEventHandler SignatureChanged { add { } remove { } }
        public event ModemStateChangedEventHandler ModemStateChanged { add { } remove { } }
        public event ServiceFailedEventHandler ServiceFailed { add { } remove { } }
        public event TextToConsoleEventHandler TextToConsole { add { } remove { } }
        public event ReadEndpointHandler ReadEndpoint { add { } remove { } }
        public event WriteEndpointHandler WriteEndpoint { add { } remove { } }

        public ushort LangID { get { throw new NotSupportedException(); } }
        public ushort LangSetting { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public bool VSAConnected { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public bool MustSelectNetworkRoute { get { throw new NotSupportedException(); } }
        public NetworkRoute NetworkRoute { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public bool ThisIs247PCHasBeenSet { get { throw new NotSupportedException(); } }
        public bool ThisIs247PC { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public bool ResourceAutoClose { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public uint RemoteDataPort { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public uint SynchronizationPort { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public IEnumerable<Tuple<DateTime, uint, string>> ErrorMessages { get { throw new NotSupportedException(); } }
        public DateTime EntityLastChanged { get { throw new NotSupportedException(); } }
        public DateTime EntityStateLastChanged { get { throw new NotSupportedException(); } }
        public IDictionary<uint, string> UnitTypes { get { throw new NotSupportedException(); } }
        public void ConfigureDone(bool updatePhysLoc = false) { throw new NotSupportedException(); }
        public Tuple<int, int> CreateConfigSession(string Domain, string User, string Psw, uint Seconds) { throw new NotSupportedException(); }
        public int CreateConfigSessionOld(string User, ulong Psw, uint Seconds) { throw new NotSupportedException(); }
        public bool IsAdminSession(int SessionID) { throw new NotSupportedException(); }
        public string SessionUser { get { throw new NotSupportedException(); } }
        public void KillConfigSession() { throw new NotSupportedException(); }
        public DateTime SessionExpireTime { get { throw new NotSupportedException(); } }
        public bool IsDiscoverEnabledSession(int SessionID) { throw new NotSupportedException(); }
        public void LogActivity(ActionType action, string Description, string Details) { throw new NotSupportedException(); }
        public uint Signature { get { throw new NotSupportedException(); } }
        public uint InventorySignature { get { throw new NotSupportedException(); } }
        public uint ActiveAlarmSignature { get { throw new NotSupportedException(); } }
        public uint ActivitySignature { get { throw new NotSupportedException(); } }
        public uint AlarmLogSignature { get { throw new NotSupportedException(); } }
        public uint AlarmHistorySignature { get { throw new NotSupportedException(); } }
        public uint InfoSignature { get { throw new NotSupportedException(); } }
        public uint LocalConnectionSignature { get { throw new NotSupportedException(); } }
        public uint VsaLicenseSignature { get { throw new NotSupportedException(); } }
        public uint ErrorMessageSignature { get { throw new NotSupportedException(); } }
        public ISynchro Synchro { get { throw new NotSupportedException(); } }
        public IDictionary<uint, IPort> Ports { get { throw new NotSupportedException(); } }
        public void RefreshPorts() { throw new NotSupportedException(); }
        public void SetLocalPort(byte PortNo, bool Enable, bool Vsa, string Address) { throw new NotSupportedException(); }
        public void RemoveLocalPort(byte PortNo) { throw new NotSupportedException(); }
        public IDictionary<uint, string> ModemLines { get { throw new NotSupportedException(); } }
        public IEnumerable<int> GetComPorts() { throw new NotSupportedException(); }
        public void QueueDiscovery(bool Erase, bool Rediscover, bool Traffic, string Range, int SessionID) { throw new NotSupportedException(); }
        public DateTime DiscoveryStateLastChanged { get { throw new NotSupportedException(); } }
        public bool SupportsDiscovery() { throw new NotSupportedException(); }
        public bool CDAXNodeScanEnable { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public bool CDAXNodeScanInProgress { get { throw new NotSupportedException(); } }
        public int CDAXNodeScanUnitsDone { get { throw new NotSupportedException(); } }
        public IEnumerable<IAlarm> GetActiveAlarms(ulong StartNodeID, ulong EndNodeID) { throw new NotSupportedException(); }
        public IEnumerable<IAlarm> HistoricalAlarms(ulong StartNodeID, ulong EndNodeID, DateTime Start, DateTime End, bool GroupRepeating) { throw new NotSupportedException(); }
        public IEnumerable<IActivity> HistoricalActivities(ulong StartNodeID, ulong EndNodeID, DateTime StartDate, DateTime EndDate) { throw new NotSupportedException(); }
        public IEnumerable<DateTime> HistoryDays(byte Type) { throw new NotSupportedException(); }
        public uint AlarmCount { get { throw new NotSupportedException(); } }
        public string SnmpCurrentEngineID { get { throw new NotSupportedException(); } }
        public uint SnmpEngineBoots { get { throw new NotSupportedException(); } }
        public string SnmpEngineID { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public bool SnmpV2Enabled { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string SnmpV2Community { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public bool SnmpV3Enabled { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string SnmpV3User { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public bool SnmpTrapsEnabled { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string SnmpTrapDestinations { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public ISnmpConfigurationEncoding SnmpConfigurationEncoding { get { throw new NotSupportedException(); } }
        public string DebugXML { get { throw new NotSupportedException(); } }
        public void Dispose() { throw new NotSupportedException(); }
    }
}
