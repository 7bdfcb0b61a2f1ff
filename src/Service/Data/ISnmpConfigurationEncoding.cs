using VALREVEX.Service.Enums;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// Support interface for encoding and decoding SNMP configuration data
    /// </summary>
    public interface ISnmpConfigurationEncoding
    {
        /// <summary>
        /// Encodes user
        /// </summary>
        /// <param name="username">User name</param>
        /// <param name="auth">Authentication type</param>
        /// <param name="auth_pass">Authentication phrase</param>
        /// <param name="privacy">Privacy type</param>
        /// <param name="privacy_pass">Privacy phrase</param>
        /// <param name="engineID">EngineID</param>
        /// <returns>Encoded string</returns>
        string EncodeUser(string username, SnmpV3AuthenticationTypes auth, string auth_pass, SnmpV3PrivacyTypes privacy, string privacy_pass, string engineID);

        /// <summary>
        /// Encodes trap configuration
        /// </summary>
        /// <param name="type">Trap type</param>
        /// <param name="inform">Inform</param>
        /// <param name="host">Host</param>
        /// <param name="community">Community</param>
        /// <param name="dest_user">User</param>
        /// <returns>Encoded string</returns>
        string EncodeTrap(SnmpTrapDestinationTypes type, bool inform, string host, string community, string dest_user);

        /// <summary>
        /// Decodes user
        /// </summary>
        /// <param name="encoded">Encoded string</param>
        /// <param name="username">User name</param>
        /// <param name="auth">Authentication type</param>
        /// <param name="auth_pass">Authentication phrase</param>
        /// <param name="privacy">Privacy type</param>
        /// <param name="privacy_pass">Privacy phrase</param>
        /// <param name="engineID">EngineID</param>
        void DecodeUser(string encoded, out string username, out SnmpV3AuthenticationTypes auth, out string auth_pass, out SnmpV3PrivacyTypes privacy, out string privacy_pass, out string engineID);

        /// <summary>
        /// Decodes trap destination
        /// </summary>
        /// <param name="encoded">Encoded string</param>
        /// <param name="type">Trap type</param>
        /// <param name="inform">Inform</param>
        /// <param name="host">Host</param>
        /// <param name="community">Community</param>
        /// <param name="dest_user">User</param>
        void DecodeTrap(string encoded, out SnmpTrapDestinationTypes type, out bool inform, out string host, out string community, out string dest_user);
    }
}
