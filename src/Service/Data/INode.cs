using System.Collections.Generic;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Structs;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// Node
    /// </summary>
    public interface INode : IPhysicalEntity
    {
        /// <summary>
        /// Sets node X and Y position
        /// </summary>
        /// <param name="X">X coordinate</param>
        /// <param name="Y">Y coordinate</param>
        void SetPosition(int X, int Y);

        /// <summary>
        /// Gets node X coordinate
        /// </summary>
        int X { get; }

        /// <summary>
        /// Gets node Y coordinate
        /// </summary>
        int Y { get; }

        /// <summary>
        /// Gets default node tie node ID
        /// </summary>
        ulong DefaultNodeTieID { get; }

        /// <summary>
        /// Gets enumeration of node tie information structures
        /// </summary>
        IEnumerable<NodeTieInfoItem> NodeTieInfos { get; }

        /// <summary>
        /// Gets information on the node ties associated with specified node tie
        /// </summary>
        /// <param name="tie_node_id">node tie id</param>
        /// <returns>Enumeration of node tie information structures</returns>
        IEnumerable<NodeTieItem> GetNodeTies(ulong tie_node_id);

        /// <summary>
        /// sets node tie information
        /// </summary>
        /// <param name="tie_node_id">node tie node id</param>
        /// <param name="X">X coordinate</param>
        /// <param name="Y">Y coordinate</param>
        /// <param name="ties">node tie list</param>
        void SetTie(ulong tie_node_id, int X, int Y, IEnumerable<NodeTieItem> ties);

        /// <summary>
        /// Erases node tie information and node tie services
        /// </summary>
        /// <param name="tie_node_id">node tie node id</param>
        void EraseTie(ulong tie_node_id);

        /// <summary>
        /// Gets / sets right node id
        /// </summary>
        ulong RightNodeID { get; set; }

        /// <summary>
        /// Gets left node status
        /// </summary>
        ulong LeftStatus { get; }

        /// <summary>
        /// Gets right node status
        /// </summary>
        ulong RightStatus { get; }

        /// <summary>
        /// Reset Service Unit
        /// </summary>
        /// <param name="SessionID">Session indentifier</param>
        void ResetServUnit(int SessionID);
    }
}
