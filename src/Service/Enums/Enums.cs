namespace VALREVEX.Service.Enums
{
    /// <summary>
    /// Login progress
    /// </summary>
    public enum CSSULoginProgress
    {
        /// <summary>
        /// Login not started
        /// </summary>
        loginNotStarted,

        /// <summary>
        /// Login started
        /// </summary>
        loginStarted,

        /// <summary>
        /// Login completed
        /// </summary>
        loginCompleted
    }

    /// <summary>
    /// Logged event group
    /// </summary>
    public enum vnEntPhysicalTypes : uint
    {
        /// <summary>
        /// Root
        /// </summary>
        Root = 1,

        /// <summary>
        /// Unit (shelf)
        /// </summary>
        VLA = 2,

        /// <summary>
        /// Craft
        /// </summary>
        Craft = 3,

        /// <summary>
        /// Network
        /// </summary>
        Network = 4,

        /// <summary>
        /// Ring
        /// </summary>
        RingGroup = 5,

        /// <summary>
        /// Node
        /// </summary>
        Node = 6,

        /// <summary>
        /// Port
        /// </summary>
        Port = 7
    }

    /// <summary>
    /// Discovery record state
    /// </summary>
    public enum DiscoveryState
    {
        /// <summary>
        /// Values are ordinal from 0, so inactive is 0 and also the default of an unset field. The
        /// order must not change if the numbers are stored or sent.
        /// </summary>
        inactive,          /* nothing here */
        pending,           /* pending for discovery */
        active,            /* currently discovereing */
        waiting,           /* discovered waiting for commit */
        finished,          /* discovery finished */
        failed,            /* discovery failed */
        aborted,           /* aborted */
        erased,            /* erased */
        /// <summary>
        /// Sentinel equal to the number of real states, 8. It is not a state.
        /// </summary>
        count              /* not used */
};

    /// <summary>
    /// Defaults
    /// </summary>
    public enum Defaults
    {
        /// <summary>
        /// Remote data port
        /// </summary>
        REMOTE_DATA_PORT = 8633,

        /// <summary>
        /// Synchronization port
        /// </summary>
        SYNCHRONIZATION_PORT = 8644
    };

    /// <summary>
    /// Entity operational status as defined in RFC 4133 MIB
    /// </summary>
    public enum EntityOperState : int
    {
        /// <summary>
        /// The numbering follows RFC 4133 and starts at 1. The value 0 is therefore not a member,
        /// which is why IPhysicalEntity exposes this as a nullable type.
        /// </summary>
        unknown = 1,  /*The operational state of this physical entity is unknown at this time.*/
        disabled = 2, /*The physical entity is unavailable and some other entity has taken it out of service.
                      A physical entity is also placed in the 'disabled' state by the agent if it is unable 
                      to detect its presence.*/
        enabled = 3,  /* The software device or hardware device is operating normally.*/
        /// <summary>
        /// The highest defined value is 4.
        /// </summary>
        testing = 4   /*The agent is testing the physical entity.*/
    };

    /// <summary>
    /// Datapoint types
    /// </summary>
    public enum DatapointTypes
    {
        /// <summary>
        /// Unknown type
        /// </summary>
        dtUnknown,

        /// <summary>
        /// Signed 16 bit integer
        /// </summary>
        dtInt,

        /// <summary>
        /// Unsigned 16 bit integer
        /// </summary>
        dtUint,

        /// <summary>
        /// Float, single precission
        /// </summary>
        dtReal,

        /// <summary>
        /// String
        /// </summary>
        dtString,

        /// <summary>
        /// Boolean
        /// </summary>
        dtBool,

        /// <summary>
        /// List. Each value index has a description.
        /// </summary>
        dtEnum,

        /// <summary>
        /// Defined by interface
        /// </summary>
        dtFunction,

        /// <summary>
        /// Constant
        /// </summary>
        dtConst,
        /// <summary>
        /// Appended last, so all earlier members keep their ordinal values (dtUnknown = 0 up to
        /// dtConst = 8, and this one = 9).
        /// </summary>
        dtRealSn
    };

    /// <summary>
    /// Datapoint value status
    /// </summary>
    public enum DatapointValueStatus
    {
        /// <summary>
        /// Ordinal from 0, so StatNone is the default value.
        /// </summary>
        StatNone,
        StatAlarm,
        StatAlert,
        StatOk,
        StatTest,
        StatYellow,
        StatWarning
    }

    /// <summary>
    /// User interface action types
    /// </summary>
    public enum ActionType
    {

        /// <summary>
        /// Starts at 1, so 0 is not a valid action. The members that follow run 2 to 9, and
        /// actionTypeCount is 10, one past the last.
        /// </summary>
        actionStartup = 1,
            actionLogin,
            actionConfiguration,
            actionDiscovery,
            actionErase,
            actionUnitReset,
            actionUserConfig,
            actionCertificate,
            actionAdminConfig,
            actionTypeCount
    }

    /// <summary>
    /// Snmp security type
    /// </summary>
    public enum SnmpV3SecurityTypes
    {
        /// <summary>
        /// Ordinal: RO = 0, RW = 1, RWN = 2.
        /// </summary>
        RO, /* Read Only */
        RW, /* Read/Write */
        RWN /* Read/Write + Engine ID Change */
    }

    /// <summary>
    /// Modem connection status
    /// </summary>
    public enum ModemConnectStatus
    {
        /// <summary>
        /// Ordinal from 0, so a port with no set status reads as ModemNoConnection.
        /// </summary>
        ModemNoConnection,  /* No connection */
        ModemConnecting,    /* Port is connecting */
        ModemConnected,     /* Port is connected */
        ModemRedialing,     /* Dial retry */
        ModemClosing        /* Port is closing */
    }

    /// <summary>
    /// Node alarm status
    /// </summary>
    public enum NodeAlarmTypes
    {
        /// <summary>
        /// Ordinal from 0 in declared order. Inserting a member shifts every later value.
        /// </summary>
        NodeDisconnected, /* Node disconnected */
        NodeDead,         /* Node dead */
        NodeMarked,       /* Node marked */
        NodeAlarmsDisabled, /* Alarms disabled */
        NodeGreen,        /* Node normal status (green) */
        NodeYellow,       /* Node operational alarm - condition (yellow) */
        NodeMinorAlarm,   /* Node minor alarm */
        NodeMajorAlarm    /* Node major alarm */
    };

    /// <summary>
    /// Node side alarm status
    /// </summary>
    public enum NodeSideAlarmTypes
    {
        /// <summary>
        /// Ordinal: NoSideAlarm = 0, SideAlarm = 1, SideAlert = 2.
        /// </summary>
        NoSideAlarm,   /* Both sides up and alarm free {Green} */
        SideAlarm,     /* One side has a service unit alarm */

        SideAlert       /* One side has monitoring alarm is alarm free {Yellow} */
    };

    /// <summary>
    /// Port kinds, ordinal from 0. none = 0 is the default.
    /// </summary>
    public enum PortType
    {
        none,        /* No port */
        spe,         /* SPE */
        tug3,        /* TUG3 */
        cbw,         /* Current bandwidth */
        jif,         /* Juniper interface */
        tif,         /* Tributary interface */
        jvt,         /* Juniper Virtual Tributary */
        cbus,        /* Craft bus */
        drop,        /* Drop port */
        video,       /* Can monitor video on this port */
        jpax_cbus,
        jpax_lan,
        jpax_t1e1,
        ds0_bypass,
        aggregate,
        /// <summary>
        /// The members after this keep counting on from backplane, so the order fixes their values.
        /// </summary>
        backplane,	/*BPlane_Port_Mod*/

        agg_bypass,
        t1,
        e1,				  /* jmux 							 */
        jmux_ether_100,			/* jmux 							 */
        jmux_ether_1000,		/* jmux							 */

        /// <summary>
        /// Sentinel equal to the number of port kinds. It is not a port type.
        /// </summary>
        count /* Package deal */
    } ;

    /// <summary>
    /// Path types
    /// </summary>
    public enum PathType
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a defined path type.
        /// </summary>
        PATH_LOCAL = 1,
        PATH_SONET = 2,
        PATH_T1 = 3,
        PATH_JPAX = 4
    };

    /// <summary>
    /// Physical entity class as defined in RFC 4133
    /// </summary>
    public enum PhysicalClass
    {
        /// <summary>
        /// Values as in RFC 4133, starting at 1.
        /// </summary>
        other = 1,
        unknown = 2,
        chassis = 3,
        backplane = 4,
        container = 5,
        powerSupply = 6,
        fan = 7,
        sensor = 8,
        module = 9,
        port = 10,
        stack = 11,
        cpu = 12
    };

    /// <summary>
    /// Unit levels
    /// </summary>
    public enum UnitLevelTypes
    {
        /// <summary>
        /// None is explicitly 0, the default of an unset field.
        /// </summary>
        None = 0,
        All = 1,
        Service = 2,
        Optic = 3,
        SPE = 4,
        JIF = 5
    };


    /// <summary>
    /// Operational alarm status
    /// </summary>
    public enum OperationalAlarmStatus : uint
    {
        /// <summary>
        /// Ordinal from 0: Disconnected = 0 up to Green = 6.
        /// </summary>
        Disconnected, /* Node disconnected */
        Dead,         /* Node dead */
        NonColored,	/* Don't color the node {Yellow | other} */
        UnderRepair,  /* Under repair alarm */
        Alarm,        /* Either alarm normal or alert */
        Warning,      /* The other alert alarm {Alert & (Yellow | Gray)} */
        Green         /* Node normal status (green) {default} */
    };

    /// <summary>
    /// Entity alarm status
    /// </summary>
    [System.Flags]
    public enum EntityAlarmStatus : uint
    {
        /// <summary>
        /// Flags: an entity may carry several bits at once, for example major | warning = 20. A
        /// value of 0 has no named member and means no bit is set.
        /// </summary>
        unknown = 128,
        underRepair = 64,

        /*
        * this alarm is more severe than the normal, 'minor' and 'warning' levels.
        * The precise definition of this (and the other levels) is hardware-
        * dependent.
        */
        critical = 32,

        /*
        * this alarm is less severe than the 'critical', but more severe than the
        * 'normal', 'minor' and 'warning' cases.  The precise definition of this
        * level is hardware-dependent.
	    */
        major = 16,

        /*
        * this alarm is the least severe of the four alarm conditions ('minor',
        * 'major', 'critical', and, implicitly, the absence of an alarm condition).
        * The precise definition of this level is hardware-dependent.
        */
        minor = 8,

        /*
        * the meaning of this level is hardware-dependent; it may, for example, be
        * used to indicate precursors to minor failures, imminent failures of
        * subsystems with redundant backup capability, etc.
        */
        warning = 4,

        /*
        * this alarm refers to a condition, other than a hardware fault, which is not
        * otherwise indicated in this object for this physical entity.  For example,
        * the configuration of a physical entity might not match what it is actually
        * instructed to configure to (e.g., a file stored in non-volatile storage
        * specifies that the physical entity should be running at 1000BaseT-FD, but
        * it is presently only capable of running at 100BaseT-FD).  In this instance,
        * this object for this physical entity would indicate a mismatch (i.e., 
        * 'indeterminate').
        */
        indeterminate = 2
    };


    /// <summary>
    /// Hierarchy images displayed in the hierarchy window
    /// </summary>
    public enum TreeNodeImages
    {
        /// <summary>
        /// Ordinal from 0 in declared order. niDisconnected = 0 and niNoImage = 43. Inserting a
        /// member shifts every later value.
        /// </summary>
        niDisconnected,
        niLocalConnected,
        niModem,
        niPathElement,
        niNetwork,
        niRing,
        niGroup,
        niNode,
        niUnit,
        niCompanion,
        niRingGreen,
        niGroupGreen,
        niNodeGreen,
        niUnitGreen,
        niBothGreen,
        niRingYellow,
        niNodeYellow,
        niNetworkAlarms,
        niRingAlarms,
        niGroupAlarms,
        niNodeAlarms,
        niUnitAlarms,
        niBothAlarms,
        niLeftAlarms,
        niRightAlarms,
        niDead,
        niLeftDeadGreen,
        niRightDeadGreen,
        niLeftDeadAlarms,
        niRightDeadAlarms,
        niBothDead,
        niRingDMarked,
        niNodeDMarked,
        niNetworkYellow,
        niGroupYellow,
        niUnitYellow,
        niBothYellow,
        niLeftYellow,
        niRightYellow,
        niLeftAlarmsYellow,
        niRightAlarmsYellow,
        niLeftDeadYellow,
        niRightDeadYellow,
        niNoImage
    }

    /// <summary>
    /// Service unit type indicators
    /// </summary>
    public enum UnitTypes
    {
        /// <summary>
        /// The values are fixed and gapped. They are not ordinal.
        /// </summary>
        IDBYTE_DTT = 2,     /* High Speed Digital OLIU */
        IDBYTE_DTTX = 3,
        IDBYTE_DTTR = 4,
        IDBYTE_NMX = 7,     /* OCM . OFA Card */
        IDBYTE_4WVF = 8,

        IDBYTE_ATUX = 17,
        IDBYTE_ATUR = 18,
        IDBYTE_ORDERWIRE = 19,	/* Order Wire module */

        IDBYTE_OC1 = 20,
        /*Universal Service modules */
        IDBYTE_JIF = 21,	/* Juniper Interface card */

        IDBYTE_JIF_TIE = 22,	/* Juniper Interface card, with TIE port */
        IDBYTE_JIF_ETHER = 23,	/* Juniper Interface card, with Ethernet port */
        IDBYTE_JSYNC = 24,	/* JMux Sync module */
        IDBYTE_SERVICE = 25,
        IDBYTE_JIF_DS1 = 26,	/* Juniper Interface card, with Ethernet port */

        IDBYTE_PTM = 27,
        IDBYTE_OC3 = 32,
        IDBYTE_PARTYLINE = 33,
        IDBYTE_JIF_E1 = 34,
        IDBYTE_JIFSHARE_01 = 35,
        IDBYTE_JIFFDM = 37,		/* Juniper Interface card, with FDM port */
        IDBYTE_VIDEO_IO = 39,	/* Video I/O module */

        IDBYTE_CDAX = 40,
        IDBYTE_E1000 = 41,
        IDBYTE_STM1 = 42,		/* OC-3/STM-1 		*/
        IDBYTE_TUG3_21 = 43,	/* SPE/JIF w TUG3 only */
        IDBYTE_TIE = 44,     /* Juniper Interface card, with TIE port */
        IDBYTE_E1 = 45,      /* Juniper Interface card, with E1 port */

        IDBYTE_TSYNC = 46,   /* T1 and E1 Sync only */
        IDBYTE_QUAD_DS1 = 48,/* Quad DS1 card : Kepler : it has sub-types, decoded in caller fcn */
        IDBYTE_ETHER10 = 49,	// Ethernet-10 Universal Service Module
        IDBYTE_IPSU = 50,	/* Optical protection switch card */

        IDBYTE_OC12 = 51,	/* OC-12 */
        IDBYTE_STM4 = 52,	/* OC-12/STM-4 */
        /// <summary>
        /// Range marker: the values from 53 to IDBYTE_OC_END (68) are bounds, not unit types.
        /// </summary>
        IDBYTE_OC_START = 53,	/* Do not sort or use for unit type!!! */

        IDBYTE_OC48 = 57,	/* OC-48 */
        IDBYTE_STM16 = 58,	/* OC-48/STM-16 */
        /// <summary>
        /// Upper bound of the range started by IDBYTE_OC_START.
        /// </summary>
        IDBYTE_OC_END = 68,	/* Last ID_BYTE value */

        IDBYTE_T1E1 = 71,
        IDBYTE_CSSU = 72,

        IDBYTE_JIFSHARE_02 = 73,
        /// <summary>
        /// 0x090 is 144 decimal. The entries that follow run 0x091 to 0x096 and then 0x098, with
        /// 0x097 unused.
        /// </summary>
        IDBYTE_SPEJIF_01 = 0x090,	/* Release 6.4.1 and later = 144. IDBYTE value when SPEJIF card is removed. */
        IDBYTE_DS3 = 0x091,		/* DS-3 JMR Card */
        IDBYTE_VM40_OLD = 0x092,	/* VM-40 is made `Non Service Management`. */
        IDBYTE_VM10 = 0x093,	/* Video JMR Card (VM-10 Series). */
        IDBYTE_VM40 = 0x094,	/* VIDEO JMUX is moved to `Non Service Management`. */
        IDBYTE_E100 = 0x095, 	/* Expansion Port Card */
        IDBYTE_SPEJIF_02_TUG3_51 = 0x096, /* Release 6.5.0, Juniper Interface cards has Expansion Port. */
        IDBYTE_EVOLUTION = 0x098 /*The IDBYTE of a evolution ring node */

    };

    /// <summary>
    /// Base code type indicators
    /// </summary>
    public enum UnitBaseCodeTypes : uint
    {
        OC1 = 0x151A1,
        Service = 0x151A2,
        CDAX = 0x151D6,
        OC12STM4 = 0x15191,
        OC3STM1 = 0x151A0,
        OC48STM16 = 0x15193,
        JIFSHARE = 0x151D5, //New Universal module
        JIFTIE_TIE = 0x151A3,
        JIFE1_E1 = 0x151A7,
        ETHER1000 = 0x151E2,
        ETHER100 = 0x15192,
        ETHER10_JIFETHER = 0x151A6,
        JIFDS1_QUADDS1_T1E1 = 0x151A5,
        JIFFDM = 0x151D3,
        JIF = 0x151A4,
        SPEJIF_TUG3 = 0x151DA,
        EXTSYNC = 0x151D0,
        /// <summary>
        /// Zero, so an uninitialised value reads as Unknown.
        /// </summary>
        Unknown = 0x00000
    };

    /// <summary>
    /// Sides
    /// </summary>
    public enum PathSide
    {
        PATH_NONE = 0,
        PATH_RIGHT = 0x01,
        PATH_LEFT = 0x02,
        /// <summary>
        /// PATH_LEFT + PATH_RIGHT = 2 + 1 = 3, so BOTH equals LEFT | RIGHT and can be tested
        /// bitwise.
        /// </summary>
        PATH_BOTH = (PATH_LEFT + PATH_RIGHT),

        /// <summary>
        /// Out-of-band value 0xFF, outside the 0 to 3 side range.
        /// </summary>
        PATH_SKIP = 0xFF
    };

    /// <summary>
    /// Estimated Shelf Position Codes
    /// </summary>
    public enum ShelfPositionType
    {
        /// <summary>
        /// The values are fixed codes and not contiguous.
        /// </summary>
        unknown = 0x00,
        right_agg = 0x02,
        left_agg = 0x03,
        right_sync = 0x08,
        left_sync = 0x09,
        service = 0x0A
    };

    /// <summary>
    /// Alarms
    /// </summary>
    [System.Flags]
    public enum ServiceUnitAlarm : uint
    {
        /// <summary>
        /// Flags: bits combine, for example major | ack = 0x06. Clear (0) means no bit is set.
        /// </summary>
        Clear = 0,
        power = 0x01,
        major = 0x02,
        ack = 0x04,
        minor = 0x08
    };

    /// <summary>
    /// SNMP trap destination type
    /// </summary>
    public enum SnmpTrapDestinationTypes
    {
        /// <summary>
        /// TYPE_INVALID is 0, so an unset destination type is invalid. The following members are 1,
        /// 2 and 3.
        /// </summary>
        TYPE_INVALID = 0,
        TYPE_V1, /* SNMP v1 */
        TYPE_V2C, /* SNMP v2C */
        TYPE_V3  /* SNMP v3 */
    }

    /// <summary>
    /// SNMP authentication type
    /// </summary>
    public enum SnmpV3AuthenticationTypes
    {
        /// <summary>
        /// Ordinal: AUTH_NONE = 0 is the default.
        /// </summary>
        AUTH_NONE,
        AUTH_MD5,
        AUTH_SHA
    };

    /// <summary>
    /// SNMP privacy type
    /// </summary>
    public enum SnmpV3PrivacyTypes
    {
        /// <summary>
        /// Ordinal: PRIVACY_NONE = 0 is the default.
        /// </summary>
        PRIVACY_NONE,
        PRIVACY_DES,
        PRIVACY_AES
    }

    /// <summary>
    /// Port errors
    /// </summary>
    public enum PortErrorType
    {
        /// <summary>
        /// PortErrorOK is 0, so an unset error reads as no error. The rest count up by one in
        /// declared order.
        /// </summary>
        PortErrorOK = 0,		   /* No Error */
        PortErrorUnknown,		   /* An unknown error has occurred */
        PortErrorGeneric,		   /* Can be used in various conditions */
        PortErrorLicense,		   /* Not enough license */
        PortErrorDevice,		   /* Cannot open device */
        PortErrorClosed,		   /* Port is closed */
        PortErrorBusy,			   /* Device is busy */
        PortErrorNotFound,		   /* Unit was not found */
        PortErrorUnreachable,	   /* Unit was found but is not reachable */
        PortErrorNotResponsing,    /* Unit does not respond */
        PortErrorTelnetModeEnabled,  /* Telnet mode is enabled */
        PortErrorNoUnitXPort,		 /* Unit port has no attached modem and is dialed into */
        PortErrorNoUnitModem,		 /* There is no attached unit port to dial into */
        PortErrorNoUnitLocal,		 /* Local unit was not recognized. */
        PortErrorUnitDiscoveryFailed, /* Unit discovery failed. */
        PortErrorUnitNotSupported, /* Unit is not supported. */
        PortErrorEnumerationFailedXPort, /* Error in enumeration. Unit port has no attached modem and is dialed into*/
        PortErrorEnumerationFailedModem, /* Error in enumeration. There is no attached unit port to dial into*/
        PortErrorEnumerationFailedLocal, /* Error in enumeration. Local unit was not recognized*/
        PortErrorTerminalWindow,		 /*Terminal Window Failed*/
        PortErrorCSSURadiusNotAvailable, /* Radius Network Not Available: CSSU */
        PortErrorCSSUAccountExpired,	 /* Radius Account Expired: CSSU */
        PortErrorCSSUUserNotFound,		 /* Radius User not Found: CSSU */
        PortErrorCSSUNotAuthenticated,	 /* Unit is secured. Login to unset it. */
        PortErrorCSSUDroppedPackets,	 /* Dropped Packets: CSSU */

        /// <summary>
        /// Sentinel equal to the number of error codes. It is not an error.
        /// </summary>
        PortErrorTypeCount   /* Not used */
    }

    /// <summary>
    /// Port Login status
    /// </summary>
    [System.FlagsAttribute]
    public enum PortLoginStatus
    {
        /// <summary>
        /// Flags: the value 0 means no bit is set. The other members are single bits that can be
        /// combined.
        /// </summary>
        notAuthenticated = 0,	// Unit is not authenntictaed but can be. Login/Logout functionality is avaiable.
        connectedToLocal = 0x0001,	// Unit is connected from the local port to another port.
        connectedToRadius = 0x00002,	// Unit is available to be logged in
        loginAccepted = 0x0004,	// Unit is securred.  Login/Logout functionality is unavaiable (requires additional steps).
        loginRejected = 0x0008,
        radiusNotAvailable = 0x0010,	// Radius Not Available
        userAccountExpired = 0x0020,	// User Account Expired
        userNotFound = 0x0040,	// User Account Not Found
        otherErrors = 0x0080
    }

    /// <summary>
    /// Timing types
    /// </summary>
    public enum TimingTypes
    {
        /// <summary>
        /// The values are fixed codes from 0 to 7.
        /// </summary>
        TimingLine = 0x00, // Loop Time
        SyncJMuxUnequipped = 0x01,
        JMuxDead = 0x02,
        TimingShelf = 0x03, // library time
        TimingInternal = 0x04, // internal Time
        TimingSyncOnline = 0x05, // Sync Extended / Uepped
        TimingSyncOffline = 0x06, //Sync Unequp
        TimingCbw = 0x07,
    };

    /// <summary>
    /// Path levels
    /// </summary>
    public enum PathLevel
    {
        /// <summary>
        /// Ordinal: plNone = 0, plDomain = 1 and so on, up to plXVt = 7 and plChannel = 8.
        /// </summary>
        plNone = 0, // no path
        plDomain, // top path level domain -- FM 6.6
        plNode,
        plSide,
        plCbw,  // plJif was in the shelf, no JIF anymore
        plJif,  // plVt was in the shelf, not JIF anymore
        plVt,   // plXVt was used for SPE2JIF
        plXVt,  // not on shelf
        plChannel,
        /// <summary>
        /// Explicitly 7, the same number as plXVt. The two names are equal in value, so a stored 7
        /// converts back to either name.
        /// </summary>
        plChannelOld = 7 // upgrade
    }

    /// <summary>
    /// Service Unit mode
    /// </summary>
    public enum SideTypes
    {
        /// <summary>
        /// Not a Flags enum, although sdAny (3) equals sdOnly | sdSeperate numerically.
        /// </summary>
        sdOnly = 0x01,		// Service unit is on 1 side of node disconnected from other side service unit.
        sdSeperate = 0x02,		// Service unit is on 1 side of node. other side may have Service unit.
        sdAny = 0x03,		// Service net may have 1 or 2 service units
        sdSingle = 0x04,	    // stand alone Service unit.
    }

    /// <summary>
    /// Associated fibre formats
    /// </summary>
    public enum FibreFormats
    {
        /// <summary>
        /// The ordinal values 0 to 6 match the numbers in the comments.
        /// </summary>
        Indefinite,           /* 0 - Ask user  */
        Sonet,                /* 1 - SONET     */
        SDH,                  /* 2 - SDH       */
        SDHe,	               /* 3 - Copper Use only                  */
        SdhSDHe,              /* 4 - SDH and Copper Phase 1   */
        SonetSDH,             /* 5 - SONET and SDH            */
        SonetSdhSDHe          /* 6 - SONET and SDH, with copper phase 1 */ 
    };

    /// <summary>
    /// Encryption protocols
    /// </summary>
    public enum EncryptionType
	{
		/// <summary>
		/// The values are explicit: none = 0, aes = 1 and ssl = 2. none is the default of an unset
		/// field.
		/// </summary>
		none = 0,        /* no encryption used, none-v5 or none-v6 Default value  Primarily for testing. */
		aes  = 1,         /* Advanced Encryption Standard V2 encryption . Recommended*/ 
		ssl  = 2          /* 256-bit Secure Socket Layer Version 6.6 only. NOT recommended for use. */
	};

    /// <summary>
    /// Synchronization GroupTypes
    /// </summary>
    public enum enSyncType
    {
        /// <summary>
        /// The values are explicit from 0. enSyncTypeCount follows as 7, the number of group types.
        /// </summary>
        synSecurity = 0,
        synHistory = 1,
        synInfo = 2,
        synInventory = 3,
        synLive = 4,
        synLog = 5,
        synSettings = 6,
        enSyncTypeCount
    };
}
