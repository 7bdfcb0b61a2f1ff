using System;
using System.Collections.Generic;
using System.Linq;
using VALREVEX.Extensions;
using VALREVEX.Service.Data;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Structs;

namespace VALREVEX.Service.Extensions
{
    /// <summary>
    /// Extension methods for a ring
    /// </summary>
    public static class RingExtensions
    {
        #region IN
        /// <summary>
        /// Gets the <see cref="PathType"/> for the ring as part of the <see cref="IRing"/>s ID.
        /// </summary>
        /// <param name="value">An instance of <see cref="IRing"/>.</param>
        /// <returns>The PathType</returns>
        /// <seealso cref="NodeID"/>
        /// <seealso cref="PathType"/>
        public static PathType Type(this IRing value)
        {
            if (value == null) throw new ArgumentNullException("value");
            return NodeID.GetType(value.ID);
        }

        /// <summary>
        /// Gets the ring number from the ring's position in its parent
        /// </summary>
        /// <param name="value">The <see cref="IRing"/> to lookup.</param>
        /// <returns>The ring number</returns>
        /// <seealso cref="IRing"/>
        public static uint RingNo(this IRing value)
        {
            if (value == null) throw new ArgumentNullException("value");
            // The ring number is the ring's position under its parent, so moving the ring changes
            // every ID packed from it.
            return (uint)value.ParentRelPosition;
        }
        #endregion

        #region OUT
        /// <summary>
        /// Gets all nodes located in the specified ring
        /// </summary>
        /// <param name="ring">The ring to browse for nodes.</param>
        /// <returns>A list of nodes.</returns>
        /// <seealso cref="IRing"/>
        public static IList<INode> Nodes(this IRing ring)
        {
            if (ring == null) throw new ArgumentNullException("ring");
            if (ring.Children == null) throw new ArgumentNullException("ring.Children");
            // Non-node children are skipped; the result is a copy taken at call time.
            return (from child in ring.Children
                    where child.Value is INode
                    select (INode)child.Value).ToList();
        }

        /// <summary>
        /// Gets a node by the specified node ID
        /// </summary>
        /// <param name="ring">The ring to brows.</param>
        /// <param name="ID">The ID of the node to get.</param>
        /// <returns>A node or null.</returns>
        /// <seealso cref="INode"/>
        /// <seealso cref="IRing"/>
        public static INode NodeByID(this IRing ring, ulong ID)
        {
            if (ring == null) throw new ArgumentNullException("ring");
            if (ring.Children == null) throw new ArgumentNullException("ring.Children");
            // Only the node part of the ID is used as the key, so an ID from another ring with the
            // same node number also matches here.
            int local = (int)NodeID.GetNode(ID);
            if (ring.Children.ContainsKey(local))
                return ring.Children[local] as INode;
            // A missing key or a child that is not a node gives null.
            return null;
        }
        #endregion
    }
}
