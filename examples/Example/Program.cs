using System;
using System.Collections.Generic;
using System.Linq;
using ManagementService;
using VALREVEX;
using VALREVEX.Extensions;
using VALREVEX.Service;
using VALREVEX.Service.Data;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Extensions;
using VALREVEX.Service.Structs;

namespace Example
{
    /// <summary>
    /// Builds a small SONET network through the management service's stand-in, links it the way the
    /// management client does and runs a few of the library's jobs on it.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            var root = new PhysicalEntity { PhysicalID = 1, Name = "Network", VendorType = ObjectIdentifiers.vnEntPhysicalTypeRoot };
            var sonet = new NetworkEntity { PhysicalID = 2, ParentIDs = new[] { 1 }, ParentRelPosition = (int)PathType.PATH_SONET,
                Name = "SONET", ID = NodeID.Pack(PathType.PATH_SONET, 0, 0), VendorType = ObjectIdentifiers.vnEntPhysicalTypeNetwork.AppendInstance(2) };
            // The ring number 2 appears three times, as ParentRelPosition, inside the packed ID
            // and as the instance appended to VendorType, and the three are kept equal here.
            var ring = new RingEntity { PhysicalID = 3, ParentIDs = new[] { 2 }, ParentRelPosition = 2, Name = "R2", Alias = "North",
                ID = NodeID.Pack(PathType.PATH_SONET, 2, 0), VendorType = ObjectIdentifiers.vnEntPhysicalTypeRingGroup.AppendInstance(2) };
            var node = new NodeEntity { PhysicalID = 4, ParentIDs = new[] { 3 }, ParentRelPosition = 5, Name = "R2/N5",
                VendorType = ObjectIdentifiers.vnEntPhysicalTypeNode.AppendInstance(2) };
            var service = new UnitEntity { PhysicalID = 5, ParentIDs = new[] { 4 }, ParentRelPosition = 10, ModelName = "Service Unit",
                VendorType = new Lextm.SharpSnmpLib.ObjectIdentifier("1.3.6.1.4.1.11134.4.2.1.2.2.1.86434.3.1") };
            var optic = new UnitEntity { PhysicalID = 6, ParentIDs = new[] { 4 }, ParentRelPosition = 3, ModelName = "OC-12",
                VendorType = new Lextm.SharpSnmpLib.ObjectIdentifier("1.3.6.1.4.1.11134.4.2.1.2.1.1.86417.2.1") };
            // Until now the entities name their parents only through ParentIDs; this call links
            // them, and it has to come before the server is used, because Server finds entities by
            // walking Children down from Root.
            new List<IPhysicalEntity> { root, sonet, ring, node, service, optic }.LinkParentChild();
            var server = new Server { Root = root, SessionID = 7 };

            foreach (var entity in new IPhysicalEntity[] { root, sonet, ring, node, service, optic })
                Console.WriteLine("{0}: {1}", entity.DisplayName(), entity.TreeNodeType());

            Console.WriteLine("Scope: {0}", Static.ScopeName(server, TreeNodeTypes.Node, node.ID(), FibreFormats.Sonet, s => s));
            Console.WriteLine("Node ID: {0}", Static.GetNodeIDString(node.ID()));
            foreach (var group in service.Groups())
                Console.WriteLine("Group {0}: {1}", group.Name, string.Join(", ", group.Datapoints.Select(dp => dp.Name)));

            // The stub records each SetDatapointValue call before looking the unit up, and throws
            // ArgumentOutOfRangeException when the unit ID does not find a UnitEntity.
            node.ClearAck(server, server.SessionID);
            // Single throws unless ClearAck made exactly one write, so the example stops instead
            // of printing the wrong one.
            var write = server.Writes.Single();
            Console.WriteLine("Write: unit {0}, group {1}, datapoint {2}, item {3}, session {4}: {5}",
                write.Item1, write.Item2, write.Item3, write.Item4, write.Item5, write.Item6);
        }
    }
}
