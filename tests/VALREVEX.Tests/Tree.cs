/*
 * Builds a small entity tree for the unit tests: a root entity, then network, ring, node, unit and
 * port entities. Each entity gets a sequential physical ID, at most one parent ID, a position and
 * a vendor-type OID. Every entity goes into one list. Link passes that list to LinkParentChild and
 * wraps the root in a Server, so tests call Link after adding the entities whose parent and child
 * links they rely on.
 */
using System.Collections.Generic;
using System.Linq;
using Lextm.SharpSnmpLib;
using ManagementService;
using VALREVEX.Extensions;
using VALREVEX.Service;
using VALREVEX.Service.Data;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Extensions;
using VALREVEX.Service.Structs;

namespace VALREVEX.Tests
{
    /// <summary>
    /// Makes entities through the management service's stand-in the way the service reports them
    /// (physical ID, parent IDs, position, vendor type) and links them as the client does.
    /// </summary>
    sealed class Tree
    {
        /// <summary>
        /// Base codes that Unit and Optic place in unit vendor-type OIDs.
        /// </summary>
        public const uint ServiceUnit = 86434;
        public const uint Oc12Unit = 86417;
        public const uint LicenceUnit = 86486;

        /// <summary>
        /// Holds every entity in creation order; its count gives the next physical ID.
        /// </summary>
        private readonly List<IPhysicalEntity> m_all = new List<IPhysicalEntity>();

        public Tree()
        {
            // The root is added first, so it always gets physical ID 1 and no parent IDs.
            Root = Add(new PhysicalEntity { Name = "Network" }, null, 0, ObjectIdentifiers.vnEntPhysicalTypeRoot);
        }

        public PhysicalEntity Root { get; private set; }

        public T Add<T>(T entity, IPhysicalEntity parent, int position, ObjectIdentifier type) where T : PhysicalEntity
        {
            // IDs start at 1 and rise by one per entity, so they stay unique within one tree.
            entity.PhysicalID = m_all.Count + 1;
            entity.ParentIDs = parent == null ? new int[0] : new[] { parent.PhysicalID };
            entity.ParentRelPosition = position;
            entity.VendorType = type;
            m_all.Add(entity);
            return entity;
        }

        public NetworkEntity Network(PathType type)
        {
            // Network IDs pack ring and node numbers as 0.
            var entity = new NetworkEntity { Name = type == PathType.PATH_T1 ? "T1MX" : "SONET", ID = NodeID.Pack(type, 0, 0) };
            return Add(entity, Root, (int)type, ObjectIdentifiers.vnEntPhysicalTypeNetwork.AppendInstance((uint)type));
        }

        public RingEntity Ring(NetworkEntity network, uint number)
        {
            var type = NodeID.GetType(network.ID);
            var t1 = type == PathType.PATH_T1;
            var entity = new RingEntity { Name = (t1 ? "G" : "R") + number, ID = NodeID.Pack(type, number, 0) };
            // The ring-group vendor type ends in 3 for T1 and in 2 otherwise.
            return Add(entity, network, (int)number, ObjectIdentifiers.vnEntPhysicalTypeRingGroup.AppendInstance(t1 ? 3u : 2u));
        }

        public NodeEntity Node(RingEntity ring, uint number)
        {
            var type = NodeID.GetType(ring.ID);
            // Nodes get no packed ID; their vendor type ends with the path type taken from the
            // ring's ID.
            return Add(new NodeEntity { Name = ring.Name + "/N" + number }, ring, (int)number, ObjectIdentifiers.vnEntPhysicalTypeNode.AppendInstance((uint)type));
        }

        /// <summary>
        /// A unit whose vendor type is lenMuxUnits.category.1.baseCode.minor.step.
        /// </summary>
        public UnitEntity Unit(IPhysicalEntity parent, int position, uint baseCode, uint minor = 3, uint step = 1, uint category = 2)
        {
            var type = ObjectIdentifiers.lenMuxUnits.ToNumerical().Concat(new[] { category, 1u, baseCode, minor, step }).ToArray();
            // Names take the form 12-03-NNNN from the position, so a unit's permanent ID carries
            // its position. ModelName is M followed by the base code.
            return Add(new UnitEntity { ModelName = "M" + baseCode, Name = string.Format("12-03-{0:0000}", position) }, parent, position, new ObjectIdentifier(type));
        }

        public UnitEntity Optic(IPhysicalEntity parent, int position, uint step = 1)
        {
            // Optics use category 1 and minor 2, so only the step varies between optic units.
            return Unit(parent, position, Oc12Unit, 2, step, 1);
        }

        public Server Link()
        {
            // Only entities already in the list are passed, so entities added after this call are
            // not part of this linking.
            m_all.LinkParentChild();
            return new Server { Root = Root, SessionID = 7 };
        }
    }
}
