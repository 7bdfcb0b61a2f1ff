using System.Collections.Generic;
using VALREVEX.Service.SynchroEvent;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// Peer to peer synchronisation between stations, reached through IServer.Synchro.
    /// </summary>
    public interface ISynchro
    {
        /// <summary>
        /// Raised with a text message for the user.
        /// </summary>
        event AlertEventHandler Alert;

        /// <summary>
        /// Peer addresses to synchronise with. Setting the property replaces the whole list.
        /// </summary>
        IEnumerable<string> RemotePeers { get; set; }

        /// <summary>
        /// Current peer state, returned as one formatted string.
        /// </summary>
        string Peers { get; }

        /// <summary>
        /// Current shared data sets, returned as one formatted string. The hashes in it are the
        /// keys passed to Files.
        /// </summary>
        string Torrents { get; }

        /// <summary>
        /// Gets files for the specified hash
        /// </summary>
        /// <param name="hash"></param>
        /// <returns></returns>
        string Files(string hash);

        /// <summary>
        /// Gets scopes for the specified client IP address
        /// </summary>
        /// <param name="ip">IP address</param>
        /// <returns></returns>
        string Scopes(int ip);

        /// <summary>
        /// Sends chat message
        /// </summary>
        /// <param name="To">Recipient</param>
        /// <param name="IsSystemMsg">IsSystemMessage</param>
        /// <param name="Nick">Sender</param>
        /// <param name="Msg">Message</param>
        void SendChatMessage(int To, bool IsSystemMsg, string Nick, string Msg);

    };
}
