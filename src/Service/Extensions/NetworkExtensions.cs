using System;
using System.Collections.Generic;
using System.Linq;
using VALREVEX.Service.Data;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Structs;

namespace VALREVEX.Service.Extensions
{
    /// <summary>
    /// Extension methods for a network
    /// </summary>
    public static class NetworkExtensions
    {
        #region IN
        /// <summary>
        /// Gets the <see cref="PathType"/> for the network as part of the <see cref="INetwork"/>s ID.
        /// </summary>
        /// <param name="network">An instance of <see cref="INetwork"/>.</param>
        /// <returns>The PathType</returns>
        /// <seealso cref="NodeID"/>
        /// <seealso cref="PathType"/>
        public static PathType Type(this VALREVEX.Service.Data.INetwork network)
        {
            if (network == null) throw new ArgumentNullException("network");
            // The path type is read out of the packed ID rather than stored separately, so it
            // stays in step with NodeID.Pack.
            return NodeID.GetType(network.ID);
        }
        #endregion

        #region OUT
        /// <summary>
        /// Gets all rings in a network
        /// </summary>
        /// <param name="network">An instance of <see cref="INetwork"/>.</param>
        /// <returns>A list of rings</returns>
        /// <seealso cref="IRing"/>
        public static IList<IRing> Rings(this INetwork network)
        {
            if (network == null) throw new ArgumentNullException("network");
            if (network.Children == null) throw new ArgumentNullException("network.Children");
            // Non-ring children are skipped; the list is a snapshot and does not follow later
            // changes to Children.
            return (from child in network.Children
                    where child.Value is IRing
                    select (IRing)child.Value).ToList();
        }

        /// <summary>
        /// Gets an <see cref="IRing"/> by the specified ring ID
        /// </summary>
        /// <param name="network">The network to browse.</param>
        /// <param name="ID">The ring to get.</param>
        /// <returns></returns>
        /// <seealso cref="IRing"/>
        public static IRing RingByID(this INetwork network, ulong ID)
        {
            if (network == null) throw new ArgumentNullException("network");
            if (network.Children == null) throw new ArgumentNullException("network.Children");
            // Children are keyed by the ring's domain part of the ID, so any ID inside the ring
            // (including a node ID) finds the same ring.
            int local = (int)NodeID.GetDomain(ID);
            if (network.Children.ContainsKey(local))
                return network.Children[local] as IRing;
            // A missing key or a child that is not a ring both give null, not an exception.
            return null;
        }
        #endregion
    }
}
