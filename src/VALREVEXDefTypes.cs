using System;
using System.Linq;
using System.Windows.Forms;

namespace VALREVEX
{
    #region Units and Databank Enumerations

    /// <summary>
    /// The order of these members sets their numeric values, so add new members only at the end.
    /// </summary>
    public enum DatapointCustomControlTypes
    {
        Header,
        Label,
        TextBox,
        Spin,
        Combo,
        CheckBox,
        RadioGroup,
        SpinBoxText,
        JifPort,
        HistOC12,
        VtStatus,
        JvtData,
        EnableCombo,
        HistOC3,      
        TsiOC12,
        TsiOC12b,
        TsiOC12base,
        TsiOC3,
        ChTblJif,
        ChTblJifs,
        ChTblCdax,
        IPAddress,
        Tu12Data,
        Et100MacCtrs,
        SfpStatus,
        QueueTrafficPassed,
        QueueTrafficLost,
        QVLanMembers,        
        TsiOC3a,
        Et100EthPortLine,
        TsiStm4,
        Stm4Nms,
        CrCon,
        Alert,
        DataGrid,
        OverheadAlloc,        
        TsiStm1a,
        VLanLearn,
        ChNx64,
        VtPort,
        TuPort,
        OC12Slot,
        STM16Slot,
        VideoQuality,
        FullLevelBar,
        FormCRelay,
        Commit,
        GbeStats,
        GbeTrafficPassed,
        GbeTrafficLost,
        GbeSummary,
        GbeMacTable,
        GbeLine,
        GbeTdmIn,
        GbeTrunkIn,
        GbeLatency,
        GbeUsage,
        GbeSummaryEth,
        GbeMacAllowed,
        MacAddress,
        GbeQVLanMembers,
        GbeMacDelete,
        GbeInRateLimit,
        SpinHex,
        GbeEType,
        GbeStatus,
        GbePortStatus,
        GbeLearn,
        GbeSecCount,
        GbeIntruderMac,
        GbePriority,
        GbeQVLans,
        GbeSfpStatus,
        DatePicker,
        TimePicker,
        GbeTdmSlots,
        GbeTdmPipeSlots,
        GbePortSelect,
        GbePTrunk,
        GbePvMembers,
        GbeQvRange,
        GbePvInclude,
        GbeQvInclude,
        GbeQvAllowed,
        GbeQvTable,
        GbeQfMode,
        BerCvInfo,
        JifChanMode,
        OverheadAllocS
    }

    #region DatapointAccess - Access flags for the reading/writing technical data

    /// <summary>
    /// Flags that describe VALREVEX.Service.Data.Datapoint<C>'s access characteristics.
    /// </summary>
    [Flags]
    public enum DatapointAccess
    {
        /// <summary>
        /// Specifies this datapoint can be read
        /// </summary>
        IsRead = 1,

        /// <summary>
        /// Specifies this datapoint can be written to 
        /// </summary>
        IsWrite = 2,

        /// <summary>
        /// Specifies that this datapoint cannot be configured using Paste. The value must be entered manually.
        /// </summary>
        IsProtected = 4,

        /// <summary>
        /// Specifies that copy is available through the standard mechanism (like configuring other units)
        /// Though all datapoints can be read, only datapoints that can be cofiugured should have this flag.
        /// </summary>
        IsCopy = 8,

        /// <summary>
        /// Specifies this datapoint only applies to the front panel unit. This is used
        /// for BTM-8 Sngl BTM-8 DUO DBDC units that only have one laser/led/apd maximum.
        /// </summary>
        IsSingleSide = 16
    }

    #endregion

    #region ConfigureResult - Means to mark what happened thus far with configuring

    /// <summary>
    /// When the user clicks Configure, <see cref="VALREVEX.IUnitCustomControl.Configure(Boolean, ref Array, ref Array)"/> executes, passing back 
    /// a System.Array of datapoints to be written.
    /// </summary>
    /// <remarks>If the configure request is finished and successful <see cref="Success"/> is the appropriate result. 
    /// If a write attempt was made, but the verification failed, the result <see cref="Partial"/> means that the configure process was 
    /// verified, but no verificiation check was completed successfully.
    /// If no write was possible, or the request was not finished yet, <see cref="Failure"/> is the appropriate result.
    /// </remarks>
    public enum ConfigureResult
    {
        /// <summary>
        /// The entire configuration was verified to be successful
        /// </summary>
        Success = 2,
        /// <summary>
        /// The entire configuration was verified to be a failure
        /// </summary>
        Failure = 0,
        /// <summary>
        /// The configuration was verified to be partly successful
        /// </summary>
        Partial = 1,
    }

    #endregion

    #region InventoryItem - Copied datapoint value

    /// <summary>
    /// A single datapoint value copied from a unit
    /// </summary>
    public struct InventoryItem
    {
        /// <summary>
        /// GroupIndex, DatapointIndex and ArrayIndex locate the value; the names are there for
        /// display.
        /// </summary>
        public int GroupIndex;
        public int DatapointIndex;
        public int ArrayIndex;
        public string GroupName;
        public string DatapointName;
        public string Value;
    }

    #endregion

    #region SideInfo - Status of one side of a node

    /// <summary>
    /// Status information for one side of a node
    /// </summary>
    public struct SideInfo
    {
        public bool JRdi;
        public bool VRdi;
        public bool JTest;
        public bool VTest;
        public bool ChTest;
        public bool JAlarm;
        public Service.Enums.NodeSideAlarmTypes VAlarm;
        public bool ChAlarm;
        public Service.Enums.TimingTypes Timing;
    }

    #endregion
    #endregion

    #region Helpers - Selection evemt handlers

    /// <summary>
    /// Handlers that pass the ID of the selected item.
    /// </summary>
    public delegate void IdEventHandler(int ID);
    public delegate void SelectNodeHandler(int ID);
    public delegate void AlarmCountHandler(uint NumberOfAlarms);

    #endregion

    #region VALREVEX Session Data

    /// <summary>
    /// Type of session
    /// </summary>
    public enum SessionType : byte
    {
        /// <summary>
        /// Levels go up in order of rights, so numeric comparisons between them stay meaningful.
        /// </summary>
        None = 0,
        User = 1,
        PowerUser = 2,
        Admin = 3
    }

    public delegate void SessionStatusHandler(bool IsActive);
    public delegate void CSSULoginHandler();

    #endregion

    #region Network Data

    /// <summary>
    /// Route through a network adapter
    /// </summary>
    public struct NetworkRoute
    {
        public string AdapterID;
        public System.Net.IPAddress IP;
        public System.Net.IPAddress SubnetMask;
    }

    #endregion

    #region VALREVEX UI Data

    /// <summary>
    /// The numeric values may be stored or exchanged elsewhere, so keep existing numbers unchanged.
    /// </summary>
    public enum TreeNodeTypes : int
    {
        Unknown = 0,
        //
        // VALREVEX.System - depreciated
        //
        Root=1,
        //
        // subnetwork element - network
        //
        SonetSdh = 2,
        T1Mx=3,
        Comm=4,
        Modem=5,
        //
        // Ring or Ring Group
        //
        Ring=6,
        //
        // Node                     ID = row or node id
        //
        Node=7,
        T1Node=8,
        T1Group=9,
        PathElement=10,
        LocalUnit = 11,
        NetworkUnit = 12,
        Web = 13,   // Manager URL
        Telnet = 14
    }

    #endregion

}
