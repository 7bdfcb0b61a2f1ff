using System;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Structs;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// Port
    /// </summary>
    public interface IPort
    {
        /// <summary>
        /// Gets port properties
        /// </summary>
        /// <param name="Number">Port number</param>
        /// <param name="UnitType">Unit type</param>
        /// <param name="Enabled">Port is enabled</param>
        /// <param name="VsaRequested">VSA is requested</param>
        /// <param name="VsaSupported">VSA is supported</param>
        /// <param name="VsaEnabled">VSA is enabled</param>
        /// <param name="Status">Connection status</param>
        /// <param name="Error">Port error indicator</param>
        /// <param name="Address">Unit address</param>
        void GetProperties(out uint Number, out byte UnitType, out bool Enabled, out bool VsaRequested, out bool VsaSupported,
            out bool VsaEnabled, out ModemConnectStatus Status, out PortErrorType Error, out string Address);

        /// <summary>
        /// Gets port properties
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="RadiusConfig">Radius Configuration</param>
        /// <param name="NetworkAvailable">Network is available</param>
        /// <param name="PortAuthenticationStatus">Port Authentication Status</param>
        /// <param name="expiryDate">Expiry Date</param>
        /// <param name="LoginAUthenticationStatus">Error message</param>
        /// <param name="LoginStatus">Login Status</param>
        void GetCSSUPortProperties(out string userName, out bool RadiusConfig, out bool NetworkAvailable, out bool PortAuthenticationStatus, out DateTime expiryDate, out string LoginAUthenticationStatus, out CSSULoginProgress LoginStatus);
        /// <summary>
        /// Gets Security profile information
        /// </summary>
        /// <param name="SecureMode">Security profile enabled</param>
        void GetCSSUUnitMode(out bool SecureMode);

        /// <summary>
        /// Gets is port oppened
        /// </summary>
        bool Opened { get; set; }
        /// <summary>
        /// Stores the credentials for this port's login. The source string is passed through as
        /// given.
        /// </summary>
        void SetUserNameAndPassword(string userName, string password, string source);
		/// <summary>
		/// Ends the login session on this port.
		/// </summary>
		void SendLogout();
        /// <summary>
        /// Sets modem parser for discovery login
        /// </summary>
        void SetModemParser();

        /// <summary>
        /// Posts Terminal Window Closed Message
        /// </summary>
        void PostTerminalWindowClosed();

        /// <summary>
        /// Sotifies Server that observer is activated whenever terminal/efs windows are active
        /// </summary>
        /// <param name="isActive">Is console active</param>
        void ConsoleStatus(bool isActive);
        /// <summary>
        /// Sends the command string to the port as it stands.
        /// </summary>
        void SendCommand(string cmd);
    }
}
