namespace VALREVEX.Service.Enums {
    public enum PortConnectionType {
            /// <summary>
            ///  A local serial port
            /// </summary>
            PortLocal,
            /// <summary>
            ///  A remote serial port - TCP/IP socket passing serial protocol
            /// </summary>
            PortRemote,
            /// <summary>
            ///  A remote port connecting through a socket speaking a modem protocol
            /// </summary>
            PortModem,
            /// <summary>
            /// Keep this last and leave values implicit so it equals the number of kinds above, 3.
            /// </summary>
            PortConnectionTypeCount
    };
}
