/*
 * Checks Server's lookups, connection state, licence rights and discovery handling, and the node
 * writes that ClearAck and SetMaxHops send through a server. Tree builds networks, rings, nodes
 * and units, and Link returns a server over them. The server records each write in Writes, and the
 * facts read both that record and the unit's datapoints. Every fact gets a new instance, so the
 * tree built in the constructor starts unchanged each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ManagementService;
using VALREVEX.Service.Data;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Extensions;
using VALREVEX.Service.Structs;
using Xunit;

namespace VALREVEX.Tests
{
    public class ServerTests
    {
        private readonly Tree m_tree = new Tree();
        private readonly NetworkEntity m_sonet;
        private readonly NetworkEntity m_t1;
        private readonly RingEntity m_ring;
        private readonly NodeEntity m_node;
        private readonly UnitEntity m_service;
        private readonly Server m_server;

        public ServerTests()
        {
            // The SONET network holds ring 2, whose node 5 carries a service unit at position 10;
            // the T1 network stays empty. Ring 2 and node 5 give the name "R2/N5".
            m_sonet = m_tree.Network(PathType.PATH_SONET);
            m_t1 = m_tree.Network(PathType.PATH_T1);
            m_ring = m_tree.Ring(m_sonet, 2);
            m_node = m_tree.Node(m_ring, 5);
            m_service = m_tree.Unit(m_node, 10, Tree.ServiceUnit);
            m_server = m_tree.Link();
        }

        private static Discovery Record(uint id, DiscoveryState state)
        {
            return new Discovery { ID = id, State = state };
        }

        [Fact]
        public void ServerOperationsJob()
        {
            m_server.Passport = new Passport { License = "<License><ALTTRF>Yes</ALTTRF><TN1U>Yes</TN1U></License>" };
            m_sonet.OperationalState = EntityOperState.enabled;
            m_server.DiscoveryList.Add(Record(1, DiscoveryState.active));

            // Networks come back in the order they were added.
            Assert.Equal(new INetwork[] { m_sonet, m_t1 }, m_server.Networks());
            Assert.Same(m_t1, m_server.NetworkByType(PathType.PATH_T1));
            Assert.Same(m_ring, m_server.RingByID(m_ring.ID));
            Assert.Same(m_node, m_server.NodeByID(m_node.ID()));
            Assert.Same(m_node, m_server.GetEntityByName("R2/N5"));
            // The server counts as connected here because the SONET network is enabled.
            Assert.True(m_server.IsConnected());
            // ALTTRF set to Yes grants backup, and TN1U set to Yes selects SDH.
            Assert.True(m_server.BackupAllowed());
            Assert.Equal(FibreFormats.SDH, m_server.FibreDataFormat());

            // Passing true finishes the active discovery instead of aborting it.
            m_server.StopDiscovery(true);
            Assert.Equal(DiscoveryState.finished, m_server.DiscoveryList[0].State);

            m_node.ClearAck(m_server, m_server.SessionID);
            // ClearAck leaves one recorded write, addressed to the service unit's physical ID with
            // the value "True". The unit's ACK datapoint now reads the same value.
            Assert.Equal(Tuple.Create((ulong)m_service.PhysicalID, 0u, 0u, 0u, 7, "True"), m_server.Writes.Single());
            Assert.Equal("True", m_service.DatapointByName(0, "ACK").Value(0));

            m_node.SetMaxHops(m_server, m_server.SessionID, 16);
            // The hop count lands as text in datapoint 1 of the service unit.
            Assert.Equal("16", m_service.Datapoint(0, 1).Value(0));
        }

        [Fact]
        public void StopDiscoveryFinishesOrAbortsWhatIsNotDone()
        {
            var states = new[] { DiscoveryState.inactive, DiscoveryState.pending, DiscoveryState.active, DiscoveryState.waiting, DiscoveryState.failed };
            m_server.DiscoveryList = states.Select((s, i) => Record((uint)i, s)).ToList();

            // With true, inactive and pending entries are aborted and active and waiting ones are
            // finished; with false, every one is aborted. A failed entry keeps its state either
            // way.
            m_server.StopDiscovery(true);
            Assert.Equal(new List<DiscoveryState> { DiscoveryState.aborted, DiscoveryState.aborted, DiscoveryState.finished, DiscoveryState.finished, DiscoveryState.failed },
                m_server.DiscoveryList.Select(d => d.State));

            m_server.DiscoveryList = states.Select((s, i) => Record((uint)i, s)).ToList();
            m_server.StopDiscovery(false);
            Assert.Equal(new List<DiscoveryState> { DiscoveryState.aborted, DiscoveryState.aborted, DiscoveryState.aborted, DiscoveryState.aborted, DiscoveryState.failed },
                m_server.DiscoveryList.Select(d => d.State));
        }

        [Fact]
        public void ConnectionNeedsAKnownNetworkState()
        {
            // Networks in their initial state do not count, and neither does unknown; one disabled
            // network is enough. A server without networks reports false.
            Assert.False(m_server.IsConnected());
            m_sonet.OperationalState = EntityOperState.unknown;
            Assert.False(m_server.IsConnected());
            m_t1.OperationalState = EntityOperState.disabled;
            Assert.True(m_server.IsConnected());
            Assert.False(new Server().IsConnected());
        }

        [Fact]
        public void LookupsMissGracefully()
        {
            // Missing ring or node numbers, a network type the server lacks and an unknown name
            // all give null.
            Assert.Null(m_server.RingByID(NodeID.Pack(PathType.PATH_SONET, 9, 0)));
            Assert.Null(m_server.NodeByID(NodeID.Pack(PathType.PATH_SONET, 2, 9)));
            Assert.Null(m_server.RingByID(NodeID.Pack(PathType.PATH_JPAX, 2, 0)));
            Assert.Null(m_server.GetEntityByName("R9"));
            // A bare Server has no networks to search, so these calls throw. ToList forces the
            // enumeration so the failure happens inside the lambda.
            Assert.Throws<NullReferenceException>(() => new Server().NetworkByType(PathType.PATH_SONET));
            Assert.Throws<NullReferenceException>(() => new Server().Networks().ToList());
        }

        [Fact]
        public void LicenceRightsComeFromThePassport()
        {
            // Without a passport, backup is refused, even on a null server, but FibreDataFormat
            // throws.
            Assert.False(m_server.BackupAllowed());
            Assert.False(((IServer)null).BackupAllowed());
            Assert.Throws<NullReferenceException>(() => m_server.FibreDataFormat());

            // ALTTRF set to No refuses backup, and a missing TN1U selects Sonet.
            m_server.Passport = new Passport { License = "<License><ALTTRF>No</ALTTRF></License>" };
            Assert.False(m_server.BackupAllowed());
            Assert.Equal(FibreFormats.Sonet, m_server.FibreDataFormat());
        }

        [Fact]
        public void NodeWritesNeedTheServiceUnitAndAHopCountInRange()
        {
            // Hop counts must lie in 1 to 255, and a null server gives ArgumentNullException.
            Assert.Throws<ArgumentOutOfRangeException>(() => m_node.SetMaxHops(m_server, 7, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => m_node.SetMaxHops(m_server, 7, 256));
            Assert.Throws<ArgumentNullException>(() => m_node.ClearAck(null, 7));
            m_node.SetMaxHops(m_server, 7, 255);
            Assert.Equal("255", m_server.Writes.Single().Item6);

            // bare has no unit, other has a unit of the wrong type at position 10, and opticNode's
            // unit at 10 lacks the datapoint the writes look for.
            var tree = new Tree();
            var bare = tree.Node(tree.Ring(tree.Network(PathType.PATH_SONET), 1), 1);
            var other = tree.Node(tree.Ring(tree.Network(PathType.PATH_T1), 1), 1);
            tree.Add(new PhysicalEntity(), other, 10, VALREVEX.Service.ObjectIdentifiers.vnEntPhysicalTypeVLA);
            var opticNode = tree.Node(tree.Ring(tree.Network(PathType.PATH_T1), 2), 1);
            tree.Optic(opticNode, 10);
            var server = tree.Link();

            Assert.Equal("Service Unit not found", Assert.ThrowsAny<Exception>(() => bare.ClearAck(server, 7)).Message);
            Assert.Equal("Service Unit not found", Assert.ThrowsAny<Exception>(() => bare.SetMaxHops(server, 7, 3)).Message);
            Assert.Equal("Incorrect type of unit", Assert.ThrowsAny<Exception>(() => other.ClearAck(server, 7)).Message);
            Assert.StartsWith("Could not find the datapoint", Assert.ThrowsAny<Exception>(() => opticNode.ClearAck(server, 7)).Message);
            Assert.StartsWith("Could not find the datapoint", Assert.ThrowsAny<Exception>(() => opticNode.SetMaxHops(server, 7, 3)).Message);
            // Every failure comes before a write, so nothing is recorded.
            Assert.Empty(server.Writes);
        }
    }
}
