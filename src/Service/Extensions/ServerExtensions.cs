/*
 * Extension methods on Data.IServer that look up entities under server.Root, decode node
 * identifiers and act on discoveries. Root's Children dictionary is keyed by int, and a network
 * sits under the key equal to its PathType. That lets RingByID and NodeByID go from an
 * identifier's top bits straight to a network through NetworkByType. Null handling differs: most
 * methods throw on a null server or Root. IsConnected instead returns false for a null Root, and
 * BackupAllowed returns false for a null server or Passport.
 */
using System.Collections.Generic;
using System.Linq;
using VALREVEX.Extensions;
using VALREVEX.Service.Structs;

namespace VALREVEX.Service.Extensions
{
	public static class ServerExtensions
	{
		#region System extension methods

		/// <summary>
		/// This is written as an iterator, so the null checks run only when enumeration starts, not
		/// when Networks is called. Results follow the dictionary's enumeration order and skip
		/// children that are not INetwork.
		/// </summary>
		public static IEnumerable<Data.INetwork> Networks(this Data.IServer service)
		{
			if (service == null)
			{
				throw new System.ArgumentNullException("service");
			}
			if (service.Root == null)
			{
				throw new System.NullReferenceException("service.Root");
			}

			foreach (KeyValuePair<int, VALREVEX.Service.Data.IPhysicalEntity> child in service.Root.Children)
			{
				if (child.Value is Data.INetwork)
				{
					yield return (Data.INetwork)child.Value;
				}
			}
		}

		/// <summary>
		/// Returns the Ring at the given node identifier, or null.
		/// </summary>
		public static Data.IRing RingByID(this VALREVEX.Service.Data.IServer system, ulong id)
		{
			// The PathType in bits 28–31 of id picks the network. A missing network yields null,
			// while a null system or Root throws inside NetworkByType.
			Enums.PathType networkKey = NodeID.GetType(id);
			Data.INetwork network = system.NetworkByType(networkKey);
			return network == null ? null : VALREVEX.Service.Extensions.NetworkExtensions.RingByID(network, id);
		}

		/// <summary>
		/// Returns the Node at the given node identifier, or null.
		/// </summary>
		public static Data.INode NodeByID(this VALREVEX.Service.Data.IServer system, ulong id)
		{
			// The ring's key is the id with its node bits cleared. For example, 0x12300042 has
			// type 1 and domain 0x23, so the ring is looked up as 0x12300000 and then asked for
			// the full id.
			Data.IRing ring = system.RingByID(NodeID.Pack(
				NodeID.GetType(id),
				NodeID.GetDomain(id),
				0));
			return ring == null ? null : ring.NodeByID(id);
		}

		#endregion

		public static VALREVEX.Service.Enums.FibreFormats FibreDataFormat(this VALREVEX.Service.Data.IServer system)
		{
			if (system == null)
			{
				throw new System.ArgumentNullException("system");
			}
			if (system.Passport == null)
			{
				throw new System.NullReferenceException("system.Passport");
			}

			// TN1U true selects SDH, and false selects Sonet.
			return !system.Passport.TN1U() ? Enums.FibreFormats.Sonet : Enums.FibreFormats.SDH;
		}

		public static void StopDiscovery(this VALREVEX.Service.Data.IServer system, bool keep)
		{
			if (system == null)
			{
				throw new System.ArgumentNullException("system");
			}

			// Only discoveries whose State is at or before waiting in enum order are touched,
			// highest ID first.
			var discoveries = system.Discoveries().Where(discovery => discovery.State <= Enums.DiscoveryState.waiting).OrderByDescending(discovery => discovery.ID);

			foreach (Structs.Discovery discovery in discoveries)
			{
				// With keep set, active and waiting runs are marked finished. Every other selected
				// run is aborted, and when keep is false, all of them are.
				system.SetDiscoveryState(discovery.ID,
					keep && (discovery.State == Enums.DiscoveryState.active || discovery.State == Enums.DiscoveryState.waiting) ?
						Enums.DiscoveryState.finished :
						Enums.DiscoveryState.aborted,
					system.SessionID);
			}
		}

		/// <summary>
		/// Returns an INetwork of a given type, or null.
		/// </summary>
		public static Service.Data.INetwork NetworkByType(this VALREVEX.Service.Data.IServer system, VALREVEX.Service.Enums.PathType type)
		{
			if (system == null)
			{
				throw new System.ArgumentNullException("system");
			}
			Service.Data.IPhysicalEntity root = system.Root;
			if (root == null)
			{
				throw new System.NullReferenceException("system.Root is NULL");
			}
			System.Collections.Generic.IDictionary<int, Service.Data.IPhysicalEntity> children = root.Children;
			if (children == null)
			{
				throw new System.NullReferenceException("root.Children is NULL");
			}
			// A child under that key that is not an INetwork also gives null, through the as cast.
			return children.ContainsKey((int)type) ? children[(int)type] as VALREVEX.Service.Data.INetwork : null;
		}

		/// <summary>
		/// Retrieves a physical entity based on name. Recursive.
		/// </summary>
		/// <param name="server">The server</param>
		/// <param name="name">The name of the entity</param>
		/// <returns>A physical entity of interest, or null.</returns>
		public static Service.Data.IPhysicalEntity GetEntityByName(this VALREVEX.Service.Data.IServer server, string name)
		{
			if (server == null)
			{
				throw new System.ArgumentNullException("server");
			}
			// Root is not checked here; the search starts from it as given.
			return VALREVEX.Service.Extensions.PhysicalEntityExtensions.GetChildEntityByName(server.Root, name);
		}

		/// <summary>
		/// Tells whether a non-blind (physical) connection is already established.
		/// </summary>
		public static bool IsConnected(this VALREVEX.Service.Data.IServer server)
		{
			if (server == null)
			{
				throw new System.ArgumentNullException("server");
			}
			Service.Data.IPhysicalEntity root = server.Root;
			// No root means no connection yet, so this returns false rather than throwing.
			if (root == null)
			{
				return false;
			}
			System.Collections.Generic.IDictionary<int, Service.Data.IPhysicalEntity> children = root.Children;
			if (children == null)
			{
				throw new System.NullReferenceException("root.Children is NULL");
			}
			foreach (var child in children)
			{
				var network = child.Value;
				// This counts only children matching the network type identifier whose
				// OperationalState is present and not unknown. The first such child returns true.
				if (network.VendorType.Match(VALREVEX.Service.ObjectIdentifiers.vnEntPhysicalTypeNetwork))
                {
                    if (network.OperationalState != null && network.OperationalState.Value != Service.Enums.EntityOperState.unknown)
                    {
                        return true;
                    }
                }
			}
			return false;
		}

		public static bool BackupAllowed(this VALREVEX.Service.Data.IServer system)
		{
			// A null server or Passport reads as not allowed instead of throwing. Otherwise a
			// positive backup licence count is required.
			if (system == null)
			{
				return false;
			}
			var passport = system.Passport;
			if (passport == null)
			{
				return false;
			}
			return passport.NumberOfBackupLicenses() > 0;
		}
	}
}
