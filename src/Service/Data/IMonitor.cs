using System;
using Lextm.SharpSnmpLib;
using VALREVEX.Service.MonitorEvent;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// Interface implemented by monitor object
    /// </summary>
    public interface IMonitor : IDisposable
    {
        /// <summary>
        /// Handles monitor messages
        /// </summary>
        event MessageHandler MessageFired;

        /// <summary>
        /// Handles endpoint data read events
        /// </summary>
        event ReadEndpointHandler EndpointDataRead;

        /// <summary>
        /// Handles endpoint data write events
        /// </summary>
        event WriteEndpointHandler EndpointDataWrite;

        /// <summary>
        /// Gets signature
        /// </summary>
        uint Signature { get; }

        /// <summary>
        /// Fires message
        /// </summary>
        void FireMessage(int N);
    }
}
