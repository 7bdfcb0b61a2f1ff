/*
 * Tests the static helpers that pack node IDs and turn them into text. They pack path type, ring
 * and node into one ulong, and format IDs and section names per path type and fibre format. They
 * also widen an ID into a start/end range, read alarm bits, and build scope names with or without
 * a server that holds aliases.
 */
using System;
using ManagementService;
using VALREVEX.Service.Extensions;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Structs;
using Xunit;

namespace VALREVEX.Tests
{
    public class NodeIdTests
    {
        /// <summary>
        /// Wraps its input in angle brackets, so the expected strings show which words went through
        /// translation. Section names and aliases do not.
        /// </summary>
        private static readonly Func<string, string> Tr = s => "<" + s + ">";

        [Fact]
        public void NodeIdsAndScopeNamesJob()
        {
            ulong node = NodeID.Pack(PathType.PATH_SONET, 2, 5);

            // SONET ring 2, node 5 packs to 0x20200005, and the same ID renders as "R2/N5".
            Assert.Equal(0x20200005UL, node);
            Assert.Equal("R2/N5", Static.GetNodeIDString(node));
            Assert.Equal("SONET", Static.GetNodeIDTypeName(node, FibreFormats.Sonet));
            Assert.Equal("<Ring> 2 <Node> 5", Static.ScopeName(null, TreeNodeTypes.Node, node, FibreFormats.Sonet, Tr));
            Assert.Equal(PathType.PATH_T1, Static.GetPathTypeFromNetworkName("e1mx"));
            // 0x0B has three bits set and yields three letters.
            Assert.Equal("RWC", Static.AccessAsString(0x0B));
            Assert.Equal("Discovery", Static.GetActionTypeString(ActionType.actionDiscovery));
            Assert.Equal(NodeAlarmTypes.NodeYellow, Static.GetAlarmStatus(4UL << 24));
            // GetAlarmUnitID keeps the upper 32 bits, so 0x1234567800000009 gives 0x12345678.
            Assert.Equal(0x12345678UL, Static.GetAlarmUnitID(0x1234567800000009UL));
            // A tree-node ID carries the node ID above its low 32 bits, so node shifted left by 32
            // plus 7 reads back as node.
            Assert.Equal(node, Static.GetNodeIDFromTreeNodeID(node << 32 | 7));
        }

        [Fact]
        public void StartEndRangeWidensFromNodeToRingToNetworkToLocal()
        {
            ulong start = 1, end = 1;
            // The incoming start and end, both 1, are overwritten. ID 0 spans 0 to JPAX ring 255,
            // node 1048575 (2^20−1). A network ID keeps its type and fills ring and node to their
            // maxima, a ring fills only the node, and a node gives itself at both ends.
            Static.GetStartEndNodeID(0, ref start, ref end);
            Assert.Equal(0UL, start);
            Assert.Equal(NodeID.Pack(PathType.PATH_JPAX, 255, 1048575), end);

            ulong network = NodeID.Pack(PathType.PATH_T1, 0, 0);
            Static.GetStartEndNodeID(network, ref start, ref end);
            Assert.Equal(network, start);
            Assert.Equal(NodeID.Pack(PathType.PATH_T1, 255, 1048575), end);

            ulong ring = NodeID.Pack(PathType.PATH_SONET, 4, 0);
            Static.GetStartEndNodeID(ring, ref start, ref end);
            Assert.Equal(ring, start);
            Assert.Equal(NodeID.Pack(PathType.PATH_SONET, 4, 1048575), end);

            ulong node = NodeID.Pack(PathType.PATH_SONET, 4, 9);
            Static.GetStartEndNodeID(node, ref start, ref end);
            Assert.Equal(node, start);
            Assert.Equal(node, end);
        }

        [Fact]
        public void NodeIdStringsPerPathTypeAndLevel()
        {
            // A LOCAL ID prints LOCAL whatever its ring and node, and ring 0 node 0 prints the
            // network name. SONET rings use R and T1 groups use G; JPAX prints only the node
            // number.
            Assert.Equal("LOCAL", Static.GetNodeIDString(NodeID.Pack(PathType.PATH_LOCAL, 1, 1)));
            Assert.Equal("SONET/SDH", Static.GetNodeIDString(NodeID.Pack(PathType.PATH_SONET, 0, 0)));
            Assert.Equal("R7", Static.GetNodeIDString(NodeID.Pack(PathType.PATH_SONET, 7, 0)));
            Assert.Equal("T1MX/E1MX", Static.GetNodeIDString(NodeID.Pack(PathType.PATH_T1, 0, 0)));
            Assert.Equal("G3", Static.GetNodeIDString(NodeID.Pack(PathType.PATH_T1, 3, 0)));
            Assert.Equal("G3/N200", Static.GetNodeIDString(NodeID.Pack(PathType.PATH_T1, 3, 200)));
            // A T1 node above 255 is a unit serial: its district and exchange, the release cut off.
            Assert.Equal("G3/NXX-03-0005", Static.GetNodeIDString(NodeID.Pack(PathType.PATH_T1, 3, Static.ParseUnitName("12-03-0005"))));
            Assert.Equal("42", Static.GetNodeIDString(NodeID.Pack(PathType.PATH_JPAX, 0, 42)));
            // The value 5 has path type 0 and falls through to the unknown text.
            Assert.Equal("Unknown Type: 0", Static.GetNodeIDString(5));
        }

        [Fact]
        public void SectionNamesFollowTheFibreFormat()
        {
            Assert.Equal("SDH", Static.GetSectionName(PathType.PATH_SONET, FibreFormats.SdhSDHe));
            // The fibre format picks the naming. SONET reads SDH or SONET/SDH, and T1 reads T1MX,
            // E1MX, or both when the format is Indefinite.
            Assert.Equal("SONET/SDH", Static.GetSectionName(PathType.PATH_SONET, FibreFormats.SonetSDH));
            Assert.Equal("T1MX", Static.GetSectionName(PathType.PATH_T1, FibreFormats.Sonet));
            Assert.Equal("E1MX", Static.GetSectionName(PathType.PATH_T1, FibreFormats.SDHe));
            Assert.Equal("T1MX/E1MX", Static.GetSectionName(PathType.PATH_T1, FibreFormats.Indefinite));
            Assert.Equal("NG", Static.GetSectionName(PathType.PATH_JPAX, FibreFormats.SDH));
            Assert.Equal("LOCAL", Static.GetSectionName(PathType.PATH_LOCAL, FibreFormats.SDH));
            // Path type 0 has no section name and throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => Static.GetSectionName((PathType)0, FibreFormats.SDH));
            Assert.Equal(PathType.PATH_SONET, Static.GetPathTypeFromNetworkName("Sdh"));
            // Network names map back case-insensitively. "NG" maps to PATH_LOCAL, even though
            // PATH_JPAX's section name is "NG".
            Assert.Equal(PathType.PATH_LOCAL, Static.GetPathTypeFromNetworkName("NG"));
        }

        [Fact]
        public void AlarmStatusTakesTheMostSevereBit()
        {
            // No bits set means disconnected, and bit 30 gives Dead even with other bits set.
            // Among the bits from 24 up, 0xE reads as major, 0xC as minor and 1 alone as green.
            Assert.Equal(NodeAlarmTypes.NodeDisconnected, Static.GetAlarmStatus(0));
            Assert.Equal(NodeAlarmTypes.NodeDead, Static.GetAlarmStatus(1UL << 30 | 2UL << 24));
            Assert.Equal(NodeAlarmTypes.NodeMajorAlarm, Static.GetAlarmStatus(0xEUL << 24));
            Assert.Equal(NodeAlarmTypes.NodeMinorAlarm, Static.GetAlarmStatus(0xCUL << 24));
            Assert.Equal(NodeAlarmTypes.NodeGreen, Static.GetAlarmStatus(1UL << 24));
        }

        [Fact]
        public void ScopeNamesWithoutAServer()
        {
            ulong t1Node = NodeID.Pack(PathType.PATH_T1, 3, 7);

            // Without a server no aliases are known. Section-level types print the format's
            // section name untranslated, rings and groups print their number, and node levels
            // print both. A JPAX network unit falls back to "<Network>", and Telnet always does.
            Assert.Equal("<Network>", Static.ScopeName(null, TreeNodeTypes.Root, 0, FibreFormats.SDH, Tr));
            Assert.Equal("SDH", Static.ScopeName(null, TreeNodeTypes.SonetSdh, 0, FibreFormats.SDH, Tr));
            Assert.Equal("E1MX", Static.ScopeName(null, TreeNodeTypes.T1Mx, 0, FibreFormats.SDH, Tr));
            Assert.Equal("<Ring> 4", Static.ScopeName(null, TreeNodeTypes.Ring, NodeID.Pack(PathType.PATH_SONET, 4, 0), FibreFormats.SDH, Tr));
            Assert.Equal("<Group> 3", Static.ScopeName(null, TreeNodeTypes.T1Group, t1Node, FibreFormats.SDH, Tr));
            Assert.Equal("<Group> 3 <Node> 7", Static.ScopeName(null, TreeNodeTypes.T1Node, t1Node, FibreFormats.SDH, Tr));
            Assert.Equal("<Group> 3 <Node> 7", Static.ScopeName(null, TreeNodeTypes.NetworkUnit, t1Node, FibreFormats.SDH, Tr));
            Assert.Equal("<Ring> 4 <Node> 1", Static.ScopeName(null, TreeNodeTypes.NetworkUnit, NodeID.Pack(PathType.PATH_SONET, 4, 1), FibreFormats.SDH, Tr));
            Assert.Equal("<Network>", Static.ScopeName(null, TreeNodeTypes.NetworkUnit, NodeID.Pack(PathType.PATH_JPAX, 0, 1), FibreFormats.SDH, Tr));
            Assert.Equal("<Network>", Static.ScopeName(null, TreeNodeTypes.Telnet, t1Node, FibreFormats.SDH, Tr));
        }

        [Fact]
        public void ScopeNamesPutTheServersAliasesFirst()
        {
            var tree = new Tree();
            var ring = tree.Ring(tree.Network(PathType.PATH_SONET), 2);
            ring.Alias = "North";
            var node = tree.Node(ring, 5);
            node.Alias = "Exchange";
            var group = tree.Ring(tree.Network(PathType.PATH_T1), 3);
            group.Alias = "East";
            var t1Node = tree.Node(group, 7);
            t1Node.Alias = "Depot";
            var server = tree.Link();

            // With a server, each known ring, group or node puts its alias before the numbered
            // scope, which goes in parentheses. Node 6 has no entity, so its scope name stays
            // plain.
            Assert.Equal("North (<Ring> 2)", Static.ScopeName(server, TreeNodeTypes.Ring, ring.ID, FibreFormats.Sonet, Tr));
            Assert.Equal("East (<Group> 3)", Static.ScopeName(server, TreeNodeTypes.T1Group, group.ID, FibreFormats.Sonet, Tr));
            Assert.Equal("Exchange (<Ring> 2 <Node> 5)", Static.ScopeName(server, TreeNodeTypes.Node, node.ID(), FibreFormats.Sonet, Tr));
            Assert.Equal("Depot (<Group> 3 <Node> 7)", Static.ScopeName(server, TreeNodeTypes.T1Node, t1Node.ID(), FibreFormats.Sonet, Tr));
            Assert.Equal("Exchange (<Ring> 2 <Node> 5)", Static.ScopeName(server, TreeNodeTypes.NetworkUnit, node.ID(), FibreFormats.Sonet, Tr));
            Assert.Equal("Depot (<Group> 3 <Node> 7)", Static.ScopeName(server, TreeNodeTypes.NetworkUnit, t1Node.ID(), FibreFormats.Sonet, Tr));
            Assert.Equal("<Ring> 2 <Node> 6", Static.ScopeName(server, TreeNodeTypes.Node, NodeID.Pack(PathType.PATH_SONET, 2, 6), FibreFormats.Sonet, Tr));
        }

        [Fact]
        public void AccessAndActionTexts()
        {
            // No bits give an empty string, and all bits give five letters, so bits beyond those
            // add nothing. An unknown action type also gives an empty string.
            Assert.Equal("", Static.AccessAsString(0));
            Assert.Equal("RWPCS", Static.AccessAsString(0xFF));
            Assert.Equal("Certificate", Static.GetActionTypeString(ActionType.actionCertificate));
            Assert.Equal("", Static.GetActionTypeString((ActionType)999));
        }
    }
}
