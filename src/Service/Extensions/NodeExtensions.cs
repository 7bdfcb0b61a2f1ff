using System;
using VALREVEX.Extensions;
using VALREVEX.Service.Data;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Structs;

namespace VALREVEX.Service.Extensions
{
    /// <summary>
    /// Extension methods for a node.
    /// </summary>
    public static class NodeExtensions
    {
        #region IN
        /// <summary>
        /// Gets the node identifier from an <see cref="INode"/>.
        /// </summary>
        /// <param name="value">An instance of <see cref="INode"/>.</param>
        /// <returns>The identifier</returns>
        /// <seealso cref="NodeID"/>
        public static ulong ID(this INode value)
        {
            if (value == null) throw new ArgumentNullException("value");
            uint[] oid = value.VendorType.ToNumerical();
            // An empty or unparsable vendor type cannot yield a path type, so it is rejected
            // before anything is packed.
            if (oid == null || oid.Length == 0) throw new ArgumentOutOfRangeException("value.VendorType");
            var pathType = value.Type();
            // Nodes of this path type are not addressed by ring and node number; 0 is returned and
            // RingNo is never asked for, so they need no parent ring.
            if (pathType == PathType.PATH_JPAX)
            {
                return 0;
            }
            var ringNo = value.RingNo();
            var nodeNo = value.NodeNo();
            // Ring number comes from the parent ring's position and node number from this node's
            // position within the ring.
            return NodeID.Pack(pathType, ringNo, nodeNo);
        }

        /// <summary>
        /// Gets the <see cref="PathType"/> for the node as part of the <see cref="INode"/>s ID.
        /// </summary>
        /// <param name="value">An instance of <see cref="INode"/>.</param>
        /// <returns>The PathType</returns>
        /// <seealso cref="NodeID"/>
        /// <seealso cref="PathType"/>
        public static PathType Type(this INode value)
        {
            if (value == null) throw new ArgumentNullException("value");
            uint[] oid = value.VendorType.ToNumerical();
            if (oid == null || oid.Length == 0) throw new ArgumentOutOfRangeException("value.VendorType");
            // The path type is the last component of the vendor type OID; the value is cast
            // without a range check.
            return (PathType)oid[oid.Length - 1];
        }

        /// <summary>
        /// Gets the ring number from a <see cref="INode"/>
        /// </summary>
        /// <param name="value">An instance of <see cref="INode"/>.</param>
        /// <returns>The ring number</returns>
        public static uint RingNo(this INode value)
        {
            if (value == null) throw new ArgumentNullException("value");
            var ring = value.Ring();
            if (ring != null)
                return RingExtensions.RingNo(ring);
            // RingNo throws here instead of returning 0, so ID() and RingID() fail for nodes with
            // no single parent ring.
            throw new Exception("Node must be situated inside of a ring for RingNo() to be valid.");
        }

        /// <summary>
        /// Gets the node number from an <see cref="INode"/>
        /// </summary>
        /// <param name="value">An instance of <see cref="INode"/>.</param>
        /// <returns>The node number.</returns>
        public static uint NodeNo(this INode value)
        {
            if (value == null) throw new ArgumentNullException("value");
            return (uint)value.ParentRelPosition;
        }

        /// <summary>
        /// Gets the node number from an <see cref="INode"/> as a string
        /// </summary>
        /// <param name="value">An instance of <see cref="INode"/>.</param>
        /// <returns>The node number.</returns>
        public static string NodeNoString(this INode value)
        {
            if (value == null) throw new ArgumentNullException("value");
            // This returns the node's Name, not a formatted ParentRelPosition, so it can differ
            // from NodeNo().
            return value.Name;
        }

        /// <summary>
        /// Gets the ring ID from a node.
        /// </summary>
        /// <param name="value">The node to get a ring ID from.</param>
        /// <returns>The ring ID.</returns>
        /// <seealso cref="INode"/>
        /// <seealso cref="NodeID"/>
        public static ulong RingID(this INode value)
        {
            if (value == null) throw new ArgumentNullException("value");
            // Node number 0 gives the ring-level ID sharing this node's path type and ring number.
            return NodeID.Pack(value.Type(), value.RingNo(), 0);
        }


        /// <summary>
        /// Get the service unit from the specified node
        /// </summary>
        /// <param name="value">The node to get the service unit from.</param>
        /// <returns>An instance of <see cref="IUnit"/> as service unit or null if not found.</returns>
        /// <seealso cref="INode"/>
        /// <seealso cref="IUnit"/>
        public static IUnit ServiceUnit(this INode value)
        {
            // Child key 10 is the service unit; ClearAck and SetMaxHops look up the same key
            // directly.
            return value.GetChildEntity(10) as IUnit;
        }

        /// <summary>
        /// Get the left optic unit from the specified node
        /// </summary>
        /// <param name="value">The node to get the left optic unit from.</param>
        /// <returns>An instance of <see cref="IUnit"/> as left optic unit or null if not found.</returns>
        /// <seealso cref="INode"/>
        /// <seealso cref="IUnit"/>
        public static IUnit LeftOpticUnit(this INode value)
        {
            return value.GetChildEntity(3) as IUnit;
        }


        /// <summary>
        /// Get the right optic unit from the specified node
        /// </summary>
        /// <param name="value">The node to get the right optic unit from.</param>
        /// <returns>An instance of <see cref="IUnit"/> as right optic unit or null if not found.</returns>
        /// <seealso cref="INode"/>
        /// <seealso cref="IUnit"/>
        public static IUnit RightOpticUnit(this INode value)
        {
            return value.GetChildEntity(2) as IUnit;
        }


        /// <summary>
        /// Get the left sync unit from the specified node
        /// </summary>
        /// <param name="value">The node to get the left sync unit from.</param>
        /// <returns>An instance of <see cref="IUnit"/> as left sync unit or null if not found.</returns>
        /// <seealso cref="INode"/>
        /// <seealso cref="IUnit"/>
        public static IUnit LeftSyncUnit(this INode value)
        {
            return value.GetChildEntity(9) as IUnit;
        }


        /// <summary>
        /// Get the right sync unit from the specified node
        /// </summary>
        /// <param name="value">The node to get the right sync unit from.</param>
        /// <returns>An instance of <see cref="IUnit"/> as right sync unit or null if not found.</returns>
        /// <seealso cref="INode"/>
        /// <seealso cref="IUnit" />
        public static IUnit RightSyncUnit(this INode value)
        {
            return value.GetChildEntity(8) as IUnit;
        }

        /// <summary>
        /// Gets the specified node's parent ring.
        /// </summary>
        /// <param name="node">The node to get the parent ring from.</param>
        /// <returns>The specified node's parent ring.
        /// <remarks>This returns null if the node does not have exactly one parent ring.</remarks></returns>
        /// <seealso cref="IRing" />
        /// <seealso cref="INode" />
        public static IRing Ring(this INode node)
        {
            if (node == null) throw new ArgumentNullException("node");
            // Nodes with zero or several parents give null rather than picking one.
            if (node.Parents.Count != 1) return null;
            return node.Parents[0] as IRing;
        }

        /// <summary>
        /// Special version of LeftStatus for node. Replaces the alarm bits with the adjusted alarm status.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>Alarm status</returns>
        public static ulong LeftNodeStatus(this INode node)
        {
            if (node == null) throw new ArgumentNullException("node");
            ulong node_status = node.LeftStatus;
            uint[] term_point;
            // Only nodes of path type 2 get their alarm adjusted.
            if (node.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeNode, out term_point)
                && term_point != null
                && term_point.Length == 1
                && term_point[0] == 2u)
            {
                NodeAlarmTypes alarm = Static.GetAlarmStatus(node_status);
                // Bits 24 to 27 hold the alarm nibble; they are cleared first so the OR below does
                // not mix old and new bits.
                node_status &= ~(ulong)(0x0F << 24);
                // Shifting a uint left by 24 keeps the value within 32 bits before widening to
                // ulong.
                node_status |= ((uint)alarm << 24);
            }
            return node_status;
        }

        /// <summary>
        /// Checks to see if the specified node has traffic data.
        /// </summary>
        /// <param name="node">The node to check.</param>
        /// <returns>True if the node has traffic uri, otherwise false</returns>
        public static bool HasTrafficData(this INode node)
        {
            if (node == null) throw new ArgumentNullException("node");
            // Traffic data is present exactly when the node exposes this URI.
            return node.Uri("urn:x-vn:traffic") != null;
        }
        #endregion

        #region OUT
        /// <summary>
        /// Clears the Ack
        /// </summary>
        /// <param name="node">The node</param>
        /// <param name="server">The communication server.</param>
        /// <param name="SessionID">The session ID.</param>
        public static void ClearAck(this INode node, IServer server, int SessionID)
        {
            if (server == null) throw new ArgumentNullException("server");
            if (node == null) throw new ArgumentNullException("node");
            if (node.Children == null) throw new Exception("node.Children is null");
            if (!node.Children.ContainsKey(10))
                throw new Exception("Service Unit not found");
            IUnit unit = node.Children[10] as IUnit;
            if (unit == null) throw new Exception("Incorrect type of unit");

            // The first group of the service unit is expected to hold the ACK datapoint; an empty
            // group list throws here.
            IGroup group = unit.Groups()[0];
            int dpindex = group.DatapointIndexByName("ACK");
            if (dpindex == -1)
                throw new Exception("Could not find the datapoint for acknowledging the yellow alarm");

            // Writing "True" to the ACK datapoint acknowledges the yellow alarm on the unit
            // addressed by its physical ID.
            server.SetDatapointValue((ulong)unit.PhysicalID, 0, (uint)dpindex, 0, SessionID, "True");
        }

        /// <summary>
        /// Sets the maximum number of hops
        /// </summary>
        /// <param name="node">The node</param>
        /// <param name="server">The communication server.</param>
        /// <param name="SessionID">The session ID.</param>
        /// <param name="value">The maximum number of hops (1-255).</param>
        public static void SetMaxHops(this INode node, IServer server, int SessionID, int value)
        {
            if (server == null) throw new ArgumentNullException("server");
            if (node == null) throw new ArgumentNullException("node");
            if (node.Children == null) throw new Exception("node.Children is null");
            if (!node.Children.ContainsKey(10))
                throw new Exception("Service Unit not found");
            // Range is checked before the unit is read, so an invalid value fails even when the
            // service unit is fine.
            if (value < 1 || value > 255) throw new ArgumentOutOfRangeException("value");
            IUnit unit = node.Children[10] as IUnit;
            if (unit == null) throw new Exception("Incorrect type of unit");

            IGroup group = unit.Groups()[0];
            int dpindex = group.DatapointIndexByName("MaxHops");
            if (dpindex == -1)
                throw new Exception("Could not find the datapoint for SetMaxHops");

            // The hop count is sent as its decimal string, e.g. 16 becomes "16".
            server.SetDatapointValue((ulong)unit.PhysicalID, 0, (uint)dpindex, 0, SessionID, value.ToString());
        }
        #endregion
    }
}
