/*
 * Builds small entity trees with the Tree helper and checks what the entity extension methods
 * derive from them. Those results cover node IDs, ring and network lookups, the left/right branch
 * view from JoinLeftRightSides, display and scope names, SDH flags, alarm status and child
 * lookups. Each tree test adds all its entities first, then calls Link once before reading any
 * relation. The last tests use bare entities with no Tree, to show how the extensions react to a
 * missing ring, an empty vendor type or a refused arc.
 */
using System;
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
using Xunit;

namespace VALREVEX.Tests
{
    public class EntityTreeTests
    {
        [Fact]
        public void EntityTreeJob()
        {
            var tree = new Tree();
            var sonet = tree.Network(PathType.PATH_SONET);
            var ring = tree.Ring(sonet, 2);
            ring.Alias = "North";
            var node = tree.Node(ring, 5);
            // Tree.ServiceUnit is the unit type that node.ServiceUnit() returns below. The optics
            // at positions 3 and 2 come back as the left and right optic units, and no sync unit
            // was added.
            var service = tree.Unit(node, 10, Tree.ServiceUnit);
            var left = tree.Optic(node, 3);
            var right = tree.Optic(node, 2);
            tree.Link();

            Assert.Same(ring, node.Ring());
            // The node ID packs path type, ring number and node number into one ulong. RingID is
            // the same packing with node 0.
            Assert.Equal(NodeID.Pack(PathType.PATH_SONET, 2, 5), node.ID());
            Assert.Equal(PathType.PATH_SONET, node.Type());
            Assert.Equal(2u, node.RingNo());
            Assert.Equal(5u, node.NodeNo());
            Assert.Equal(NodeID.Pack(PathType.PATH_SONET, 2, 0), node.RingID());
            Assert.Same(service, node.ServiceUnit());
            Assert.Same(left, node.LeftOpticUnit());
            Assert.Same(right, node.RightOpticUnit());
            Assert.Null(node.LeftSyncUnit());
            Assert.Equal(new IRing[] { ring }, sonet.Rings());
            // RingByID and NodeByID take the full node ID and still find the ring and the node.
            Assert.Same(ring, sonet.RingByID(node.ID()));
            Assert.Same(node, ring.NodeByID(node.ID()));
            Assert.Equal(new INode[] { node }, ring.Nodes());
            // DisplayName gives "North [Ring 2]" here, while ScopeName below gives "North (<Ring>
            // 2)", with only the word Ring passed through the translator.
            Assert.Equal("North [Ring 2]", ring.DisplayName());
            Assert.Equal(TreeNodeTypes.Node, node.TreeNodeType());

            // JoinLeftRightSides turns the entities into TreeNode branches. The root's only path
            // down is network, ring, node, so three Single calls reach the node branch, and that
            // branch's only child holds the service unit.
            var root = tree.Root.JoinLeftRightSides();
            var nodeBranch = root.Children.Single().Children.Single().Children.Single();
            Assert.Same(node, nodeBranch.Left);
            Assert.Same(service, nodeBranch.Children.Single().Left);
            Assert.Equal("North (<Ring> 2)", root.Children[0].Children[0].ScopeName(s => "<" + s + ">"));
            Assert.Equal(node.ID(), nodeBranch.NodalScope());
        }

        [Fact]
        public void LinkingMovesAClashingPositionFrom900AndRefusesAnUnknownParent()
        {
            var tree = new Tree();
            // Three children claim position 4 under the root. After Link the first keeps 4 and the
            // later ones move to 900 and 901 in the order they were added, each still with the
            // root as its only parent.
            var first = tree.Add(new PhysicalEntity(), tree.Root, 4, ObjectIdentifiers.vnEntPhysicalTypeVLA);
            var second = tree.Add(new PhysicalEntity(), tree.Root, 4, ObjectIdentifiers.vnEntPhysicalTypeVLA);
            var third = tree.Add(new PhysicalEntity(), tree.Root, 4, ObjectIdentifiers.vnEntPhysicalTypeVLA);
            tree.Link();

            Assert.Equal(new[] { 4, 900, 901 }, tree.Root.Children.Keys.OrderBy(k => k));
            Assert.Same(third, tree.Root.Children[901]);
            Assert.Same(tree.Root, first.Parents.Single());
            Assert.Same(tree.Root, second.Parents.Single());

            // Parent 99 is not among the entities given to LinkParentChild, so linking throws. An
            // empty array gives null rather than an empty result.
            var orphan = new PhysicalEntity { PhysicalID = 1, ParentIDs = new[] { 99 } };
            Assert.Equal("Invalid parent id", Assert.ThrowsAny<Exception>(() => new IPhysicalEntity[] { orphan }.LinkParentChild()).Message);
            Assert.Null(new IPhysicalEntity[0].LinkParentChild());
        }

        [Fact]
        public void NodeShelvesPairOddWithEvenUnderTheCommEntity()
        {
            var tree = new Tree();
            var node = tree.Node(tree.Ring(tree.Network(PathType.PATH_SONET), 1), 1);
            var comm = tree.Unit(node, 10, Tree.ServiceUnit);
            // Shelves land under the comm unit's branch, not straight under the node, in rows
            // keyed by odd position. Odd shelf 3 is on the left with even shelf 2 on the right.
            // Shelf 5 has no partner 4, and shelf 6 sits alone on the right of row 6 because no
            // shelf 7 exists.
            var shelf3 = tree.Add(new PhysicalEntity(), node, 3, ObjectIdentifiers.vnEntPhysicalTypeVLA);
            var shelf2 = tree.Add(new PhysicalEntity(), node, 2, ObjectIdentifiers.vnEntPhysicalTypeVLA);
            var shelf5 = tree.Add(new PhysicalEntity(), node, 5, ObjectIdentifiers.vnEntPhysicalTypeVLA);
            var shelf6 = tree.Add(new PhysicalEntity(), node, 6, ObjectIdentifiers.vnEntPhysicalTypeVLA);
            // Units a and b sit on shelf 3, and c and d on shelf 2. In the paired rows c at 1001
            // lines up with a at 1, b has no right partner, and d at 3 gets a row whose left side
            // is empty.
            var a = tree.Unit(shelf3, 1, 1);
            var b = tree.Unit(shelf3, 2, 2);
            var c = tree.Unit(shelf2, 1001, 3);
            var d = tree.Unit(shelf2, 3, 4);
            tree.Link();

            var branch = node.JoinLeftRightSides();

            var commBranch = branch.Children.Single();
            Assert.Same(comm, commBranch.Left);
            Assert.Equal(new[] { 3, 5, 6 }, commBranch.Children.Select(s => s.ParentRelPos));
            Assert.Equal(new IPhysicalEntity[] { shelf3, shelf5, null }, commBranch.Children.Select(s => s.Left));
            Assert.Equal(new IPhysicalEntity[] { shelf2, null, shelf6 }, commBranch.Children.Select(s => s.Right));
            var pair = commBranch.Children[0].Children;
            Assert.Equal(new IPhysicalEntity[] { a, b, null }, pair.Select(u => u.Left));
            Assert.Equal(new IPhysicalEntity[] { c, null, d }, pair.Select(u => u.Right));
            // GetUnits collects the PhysicalIDs of every unit below the node: the shelf units and
            // the comm unit alike.
            Assert.Equal(new[] { a, b, c, d, comm }.Select(u => u.PhysicalID).OrderBy(i => i), branch.GetUnits().Keys.OrderBy(i => i));
        }

        [Fact]
        public void LicenceUnitsSharingASerialChainTheirBranches()
        {
            var tree = new Tree();
            // Four licence units sit at root positions 1 to 4, and the first three share serial
            // "L-1".
            var units = Enumerable.Range(1, 4).Select(i => tree.Unit(tree.Root, i, Tree.LicenceUnit)).ToList();
            units[0].SerialNumber = units[1].SerialNumber = units[2].SerialNumber = "L-1";
            units[3].SerialNumber = "L-2";
            tree.Link();

            var branches = tree.Root.JoinLeftRightSides().Children;

            // Branches that share a serial are chained in a ring through Alternate, each pointing
            // at the next and the last back to the first. A unit with a unique serial gets no
            // Alternate.
            Assert.Same(branches[1], branches[0].Alternate);
            Assert.Same(branches[2], branches[1].Alternate);
            Assert.Same(branches[0], branches[2].Alternate);
            Assert.Null(branches[3].Alternate);
        }

        [Fact]
        public void TreeNodeTypesAndDisplayNamesPerKind()
        {
            var tree = new Tree();
            var t1 = tree.Network(PathType.PATH_T1);
            var group = tree.Ring(t1, 3);
            var node = tree.Node(group, 7);
            node.Alias = "Exchange";
            // The unit under a Craft-type entity is a LocalUnit, so IsLocal is true for it and
            // false for the optic under a network node.
            var craft = tree.Add(new PhysicalEntity { Name = "Craft" }, tree.Root, 20, ObjectIdentifiers.vnEntPhysicalTypeCraft);
            var local = tree.Unit(craft, 1, Tree.ServiceUnit);
            var unit = tree.Optic(node, 3);
            unit.Alias = "West";
            unit.Side = 2;
            // DisplayName(true) appends the side and the channels taken from this pe URI; side 2
            // is expected to read as Left.
            unit.Uris = new[] { "urn:x-vn:pe:CH1=CH5,CH2=CH6,CH3=CH7" };
            // A TELNET URI makes a plain VLA entity a Telnet node, while the bare VLA entity at 22
            // becomes Comm.
            var telnet = tree.Add(new PhysicalEntity { Name = "T", Alias = "Shell", Uris = new[] { "TELNET://10.0.0.1" } }, tree.Root, 21, ObjectIdentifiers.vnEntPhysicalTypeVLA);
            var comm = tree.Add(new PhysicalEntity(), tree.Root, 22, ObjectIdentifiers.vnEntPhysicalTypeVLA);
            // A JPAX network has no tree node type of its own and reports Unknown.
            var jpax = tree.Add(new NetworkEntity { ID = NodeID.Pack(PathType.PATH_JPAX, 0, 0) }, tree.Root, 4, ObjectIdentifiers.vnEntPhysicalTypeNetwork.AppendInstance(4));
            tree.Link();

            Assert.Equal(TreeNodeTypes.Root, tree.Root.TreeNodeType());
            Assert.Equal(TreeNodeTypes.T1Mx, t1.TreeNodeType());
            Assert.Equal(TreeNodeTypes.Unknown, jpax.TreeNodeType());
            Assert.Equal(TreeNodeTypes.T1Group, group.TreeNodeType());
            Assert.Equal(TreeNodeTypes.T1Node, node.TreeNodeType());
            Assert.Equal(TreeNodeTypes.LocalUnit, local.TreeNodeType());
            Assert.Equal(TreeNodeTypes.NetworkUnit, unit.TreeNodeType());
            Assert.Equal(TreeNodeTypes.Telnet, telnet.TreeNodeType());
            Assert.Equal(TreeNodeTypes.Comm, comm.TreeNodeType());
            Assert.True(local.IsLocal());
            Assert.False(unit.IsLocal());

            Assert.Equal("Group 3", group.DisplayName());
            Assert.Equal("Exchange [Node 7]", node.DisplayName());
            Assert.Equal("West [M86417]", unit.DisplayName());
            Assert.Equal("West [M86417] [Left, CH5-7]", unit.DisplayName(true));
            Assert.Equal("Shell [T]", telnet.DisplayName());
            Assert.Equal("N7", node.DisplayNameShort());
            Assert.Equal("M86417", unit.DisplayNameShort());
            Assert.Equal("T", telnet.DisplayNameShort());
            // DisplayNameShort accepts a null entity and returns "(null)".
            Assert.Equal("(null)", ((IPhysicalEntity)null).DisplayNameShort());
            Assert.Equal("", unit.CompoundAlias());
        }

        [Fact]
        public void SdhComesFromTheUnitXmlItsOptionRangeOrItsParents()
        {
            var tree = new Tree();
            var node = tree.Node(tree.Ring(tree.Network(PathType.PATH_SONET), 1), 1);
            // The SONET optic is not SDH. The T1 node's optic, built with the extra argument 2, is
            // SDH, and the port under it is expected to answer true as well.
            var sonetOptic = tree.Optic(node, 2);
            var other = tree.Node(tree.Ring(tree.Network(PathType.PATH_T1), 1), 1);
            var stm4 = tree.Optic(other, 3, 2);
            var port = tree.Add(new UnitPortEntity(), stm4, 1, ObjectIdentifiers.vnEntPhysicalTypePort.AppendInstance(1));
            var service = tree.Unit(other, 10, Tree.ServiceUnit);
            // Unit type 99999 has no unit XML, so Sdh throws instead of returning false.
            var unknown = tree.Unit(other, 11, 99999);
            tree.Link();

            Assert.False(sonetOptic.Sdh());
            Assert.True(stm4.Sdh());
            Assert.False(service.Sdh());
            Assert.True(port.Sdh());
            Assert.False(node.Sdh());
            Assert.True(other.Sdh());
            Assert.False(tree.Root.Sdh());
            Assert.Equal("could not find unit XML", Assert.ThrowsAny<Exception>(() => unknown.Sdh()).Message);
        }

        [Fact]
        public void TreeNodesFindTheirNetworkNodeAndScope()
        {
            var tree = new Tree();
            var sonet = tree.Network(PathType.PATH_SONET);
            var ring = tree.Ring(sonet, 2);
            var node = tree.Node(ring, 5);
            node.Alias = "Exchange";
            var unit = tree.Unit(node, 10, Tree.ServiceUnit);
            var craft = tree.Add(new PhysicalEntity { Name = "Craft" }, tree.Root, 20, ObjectIdentifiers.vnEntPhysicalTypeCraft);
            tree.Unit(craft, 1, Tree.ServiceUnit);
            tree.Link();
            // tr upper-cases its input, so the expected strings show which words ScopeName
            // translates. Network, Ring and Node are translated; the alias "Exchange" is not.
            Func<string, string> tr = s => s.ToUpper();

            var root = tree.Root.JoinLeftRightSides();
            var network = root.Children.Single(c => c.Left == sonet);
            // The path down is network, ring, node, unit, taking the first child at each level.
            var unitBranch = network.Children[0].Children[0].Children[0];

            Assert.Equal(PathType.PATH_SONET, unitBranch.NetworkType());
            // The root branch falls back to PATH_LOCAL, an empty section name and a NodalScope of
            // 0.
            Assert.Equal(PathType.PATH_LOCAL, root.NetworkType());
            Assert.Equal("R2/N5", unitBranch.NodeName());
            Assert.Equal("SONET", unitBranch.SectionName());
            Assert.Equal("", root.SectionName());
            // NetworkOrNode walks up from a unit to its node branch; on the root it returns the
            // root itself.
            Assert.Same(network.Children[0].Children[0], unitBranch.NetworkOrNode());
            Assert.Same(root, root.NetworkOrNode());
            Assert.Equal(sonet.ID, network.NodalScope());
            Assert.Equal(ring.ID, network.Children[0].NodalScope());
            Assert.Equal(node.ID(), unitBranch.NodalScope());
            Assert.Equal(0UL, root.NodalScope());
            Assert.Equal("NETWORK", root.ScopeName(tr));
            Assert.Equal("Exchange (RING 2 NODE 5)", unitBranch.Parent.ScopeName(tr));
            Assert.Equal(TreeNodeTypes.NetworkUnit, unitBranch.TreeNodeType());
            // Counting from the root finds only the unit under the network node. The local unit
            // under the craft entity is not among the keys.
            Assert.Equal(new[] { unit.PhysicalID }, root.GetUnits().Keys);

            // Alias skips a side whose alias is only whitespace and takes the other side's alias.
            // SetAlias reaches the right side, so both it and Alias() read back "Both".
            var pair = new TreeNode { Left = new PhysicalEntity { Alias = " " }, Right = new PhysicalEntity { Alias = "R" } };
            Assert.Equal("R", pair.Alias());
            pair.SetAlias("Both");
            Assert.Equal("Both", pair.Right.Alias);
            Assert.Equal("Both", pair.Alias());
            // LeftMost falls back to Right when Left is null.
            Assert.Same(pair.Right, new TreeNode { Right = pair.Right }.LeftMost());
            Assert.Equal(TreeNodeTypes.Unknown, new TreeNode().TreeNodeType());
            // An empty TreeNode has no node to name, so NodeName throws rather than returning
            // text.
            Assert.Throws<Exception>(() => new TreeNode().NodeName());
        }

        [Fact]
        public void OperationalAlarmStatusOrder()
        {
            // The assertions fix the order of checks. A null operational state gives NonColored
            // and unknown gives Disconnected, whatever the alarm bits; disabled gives Dead. When
            // enabled, the unknown flag outranks major, underRepair outranks major, and
            // indeterminate with warning still yields Alarm.
            Assert.Equal(OperationalAlarmStatus.NonColored, PhysicalEntityExtensions.GetOperationalAlarmStatus(null, EntityAlarmStatus.major));
            Assert.Equal(OperationalAlarmStatus.Disconnected, PhysicalEntityExtensions.GetOperationalAlarmStatus(EntityOperState.unknown, EntityAlarmStatus.major));
            Assert.Equal(OperationalAlarmStatus.Dead, PhysicalEntityExtensions.GetOperationalAlarmStatus(EntityOperState.disabled, 0));
            Assert.Equal(OperationalAlarmStatus.NonColored, PhysicalEntityExtensions.GetOperationalAlarmStatus(EntityOperState.enabled, EntityAlarmStatus.unknown | EntityAlarmStatus.major));
            Assert.Equal(OperationalAlarmStatus.UnderRepair, PhysicalEntityExtensions.GetOperationalAlarmStatus(EntityOperState.enabled, EntityAlarmStatus.underRepair | EntityAlarmStatus.major));
            Assert.Equal(OperationalAlarmStatus.Alarm, PhysicalEntityExtensions.GetOperationalAlarmStatus(EntityOperState.enabled, EntityAlarmStatus.indeterminate | EntityAlarmStatus.warning));
            // Warning appears only when warning is the most severe bit. Flag value 1 alone counts
            // as Alarm, a null alarm status is NonColored, and enabled with no bits set is Green.
            Assert.Equal(OperationalAlarmStatus.Warning, PhysicalEntityExtensions.GetOperationalAlarmStatus(EntityOperState.testing, EntityAlarmStatus.warning));
            Assert.Equal(OperationalAlarmStatus.Alarm, PhysicalEntityExtensions.GetOperationalAlarmStatus(EntityOperState.enabled, (EntityAlarmStatus)1));
            Assert.Equal(OperationalAlarmStatus.NonColored, PhysicalEntityExtensions.GetOperationalAlarmStatus(EntityOperState.enabled, null));
            Assert.Equal(OperationalAlarmStatus.Green, new PhysicalEntity { OperationalState = EntityOperState.enabled, AlarmStatus = 0 }.OperationalAlarmStatus());
        }

        [Fact]
        public void EntityLookupsByNamePositionUriAndType()
        {
            var tree = new Tree();
            var node = tree.Node(tree.Ring(tree.Network(PathType.PATH_SONET), 2), 5);
            // Uri("HTTP") finds the http URI by a case-insensitive scheme match. The traffic URN
            // gives HasTrafficData true; a bare NodeEntity has neither URI.
            node.Uris = new[] { "http://node", "urn:x-vn:traffic" };
            var unit = tree.Unit(node, 10, Tree.ServiceUnit);
            unit.SerialNumber = "12-03-0005 (Unit)";
            unit.FirmwareVersion = "3.1 (Micro)";
            var shared = tree.Unit(node, 11, Tree.ServiceUnit);
            // The second unit lists both the node and the first unit as parents, yet GetUnits on
            // the node still counts two units.
            shared.ParentIDs = new[] { node.PhysicalID, unit.PhysicalID };
            tree.Link();

            // The name searched for differs from the serial text set above, but the match is still
            // the unit at position 10. A null name throws rather than returning null.
            Assert.Same(unit, tree.Root.GetChildEntityByName("12-03-0010"));
            Assert.Null(tree.Root.GetChildEntityByName("none"));
            Assert.Throws<ArgumentNullException>(() => tree.Root.GetChildEntityByName(null));
            Assert.Same(unit, node.GetChildEntity(10));
            Assert.Null(node.GetChildEntity(1));
            Assert.Equal("http://node", node.Uri("HTTP"));
            Assert.Null(unit.Uri("http"));
            Assert.True(node.HasTrafficData());
            Assert.False(new NodeEntity().HasTrafficData());
            Assert.Equal(TreeNodeTypes.Node, node.TreeNodeType());
            // Node(pathType) returns the enclosing node only when its path type matches; asking
            // for T1 gives null.
            Assert.Same(node, unit.Node(PathType.PATH_SONET));
            Assert.Null(unit.Node(PathType.PATH_T1));
            Assert.Equal(2, node.GetUnits().Count());
            // Infos strips the parenthesised suffix. "12-03-0005 (Unit)" becomes "12-03-0005", and
            // "3.1 (Micro)" is stored under "Micro Version" as "3.1".
            Assert.Equal("12-03-0005", unit.Infos()["Serial Number"]);
            Assert.Equal("3.1", unit.Infos()["Micro Version"]);
            Assert.Equal("R2/N5", node.NodeNoString());
        }

        [Fact]
        public void NodeIdNeedsOneParentRingAndLeftStatusAdjustsOnlySonetNodes()
        {
            var tree = new Tree();
            var sonetNode = tree.Node(tree.Ring(tree.Network(PathType.PATH_SONET), 2), 5);
            var t1Node = tree.Node(tree.Ring(tree.Network(PathType.PATH_T1), 3), 7);
            tree.Link();
            // Major and ack bits of the service unit nibble, with bit 0 outside it.
            sonetNode.LeftStatus = t1Node.LeftStatus = 0x06000001UL;

            // LeftNodeStatus adds 0x01000000, bit 24, for the SONET node only. So 0x06000001
            // becomes 0x07000001 there and stays 0x06000001 for the T1 node.
            Assert.Equal(0x07000001UL, sonetNode.LeftNodeStatus());
            Assert.Equal(0x06000001UL, t1Node.LeftNodeStatus());

            // A node with no parent ring has no Ring, and its ID throws a message about the ring.
            // The node whose vendor type ends in arc 4 answers 0 instead of throwing.
            var orphan = new NodeEntity { VendorType = ObjectIdentifiers.vnEntPhysicalTypeNode.AppendInstance(2) };
            Assert.Null(orphan.Ring());
            Assert.Contains("inside of a ring", Assert.ThrowsAny<Exception>(() => orphan.ID()).Message);
            var jpax = new NodeEntity { VendorType = ObjectIdentifiers.vnEntPhysicalTypeNode.AppendInstance(4) };
            Assert.Equal(0UL, jpax.ID());
            // With an empty vendor-type OID, Type throws ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => new NodeEntity { VendorType = new ObjectIdentifier(new uint[0]) }.Type());
            // Lookups on entities that have no children return null.
            Assert.Null(new NetworkEntity().RingByID(NodeID.Pack(PathType.PATH_SONET, 9, 0)));
            Assert.Null(new RingEntity().NodeByID(NodeID.Pack(PathType.PATH_SONET, 9, 1)));
        }

        [Fact]
        public void PortTypeIsTheLastArcOutsideTenToSixteen()
        {
            // Builds a port whose vendor type ends in the given arc; Type reads that last arc.
            Func<uint, IUnitPort> port = arc => new UnitPortEntity { VendorType = ObjectIdentifiers.vnEntPhysicalTypePort.AppendInstance(arc) };

            // Arcs 8 and 17 map to drop and t1. Arcs 10 and 16, both ends of the refused range,
            // throw, and an empty OID throws with a different message.
            Assert.Equal(PortType.drop, port(8).Type());
            Assert.Equal(PortType.t1, port(17).Type());
            Assert.Equal("port type is out of range", Assert.ThrowsAny<Exception>(() => port(10).Type()).Message);
            Assert.Equal("port type is out of range", Assert.ThrowsAny<Exception>(() => port(16).Type()).Message);
            Assert.Equal("vendor type is invalid", Assert.ThrowsAny<Exception>(() => new UnitPortEntity { VendorType = new ObjectIdentifier(new uint[0]) }.Type()).Message);
        }
    }
}
