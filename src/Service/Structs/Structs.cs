using System.Collections.Generic;

namespace VALREVEX.Service.Structs
{
    /// <summary>
    /// Node tie information
    /// </summary>
    public struct NodeTieInfoItem
    {
        /// <summary>
        /// Node tie node id
        /// </summary>
        public ulong TieNodeID;

        /// <summary>
        /// X coordinate
        /// </summary>
        public int X;

        /// <summary>
        /// Y coordinate
        /// </summary>
        public int Y;

        /// <summary>
        /// Enumerable of node ties
        /// </summary>
        public IList<NodeTieItem> Ties;
    };

    /// <summary>
    /// Node ties
    /// </summary>
    public struct NodeTieItem
    {
        /// <summary>
        /// Node id near end
        /// </summary>
        public uint UnitIdNear;

        /// <summary>
        /// Port id near end
        /// </summary>
        public int PortIdNear;

        /// <summary>
        /// Unit id far end
        /// </summary>
        public uint UnitIdFar;

        /// <summary>
        /// Port id far end
        /// </summary>
        public int PortIdFar;
    };

    /// <summary>
    /// Write permission
    /// </summary>
    public struct WritePermission
    {
        /// <summary>
        /// Unit type
        /// </summary>
        public uint UnitType;

        /// <summary>
        /// Node ID near end
        /// </summary>
        public ulong NodeID;
    };
}
