/*
 * Tests how Utility hands a given number of licences out over the server's nodes. The fixture tree
 * has five nodes and three licence units, two of them sharing a serial. GetAllNodes builds the
 * Network, Ring and Node lists from the server and counts the unlicenced nodes, MarkLicenced sets
 * the flags on a list built elsewhere and RemoveUnlicenced drops every node, ring and network left
 * without a licence.
 */
using System.Collections.Generic;
using System.Linq;
using ManagementService;
using VALREVEX.Service.Enums;
using VALREVEX.UnitCapture;
using Xunit;

namespace VALREVEX.Tests
{
    public class CaptureLicensingTests
    {
        private readonly Server m_server;

        /// <summary>
        /// SONET ring 2 with nodes 1 to 3 and T1 group 3 with nodes 1 and 2; node R2/N1 and node
        /// G3/N2 hold licence units with the same serial.
        /// </summary>
        public CaptureLicensingTests()
        {
            var tree = new Tree();
            var ring = tree.Ring(tree.Network(PathType.PATH_SONET), 2);
            var group = tree.Ring(tree.Network(PathType.PATH_T1), 3);
            var sonetNodes = new[] { 1u, 2u, 3u }.Select(n => tree.Node(ring, n)).ToList();
            var t1Nodes = new[] { 1u, 2u }.Select(n => tree.Node(group, n)).ToList();
            tree.Unit(sonetNodes[0], 20, Tree.LicenceUnit).SerialNumber = "L-1";
            tree.Unit(t1Nodes[1], 20, Tree.LicenceUnit).SerialNumber = "L-1";
            tree.Unit(t1Nodes[0], 20, Tree.LicenceUnit).SerialNumber = "L-9";
            m_server = tree.Link();
        }

        /// <summary>
        /// Flattens the lists into path strings for the nodes whose IsLicenced matches the flag;
        /// NodePath writes a T1MX group as "G" and a SONET ring as "R".
        /// </summary>
        private static IEnumerable<string> Licenced(IEnumerable<Network> networks, bool licenced = true)
        {
            return networks.SelectMany(net => net.Rings.SelectMany(r => r.Nodes.Where(n => n.IsLicenced == licenced)
                .Select(n => new NodePath(net.Name, r.Number, n.Number).ToString())));
        }

        [Fact]
        public void CaptureLicensingJob()
        {
            int unlicenced = 0;
            var all = Utility.GetAllNodes(m_server, 2, ref unlicenced);

            // Of the five nodes, two licences leave R2/N3 and G3/N1 unlicenced, so three are
            // licenced and two are counted.
            Assert.Equal(2, unlicenced);
            Assert.Equal(new[] { "SONET/R2/N1", "SONET/R2/N2", "T1MX/G3/N2" }, Licenced(all));
            // A node with no alias gets "Node" and its number as its display name.
            Assert.Equal("Node 3", all[0].Rings[0].Nodes[2].DisplayName);

            var captured = new List<Network> { new Network { Name = "T1MX", Rings = { new Ring { Number = 3, Nodes = { new Node { Number = 1 }, new Node { Number = 2 } } } } } };
            // The same list object comes back with its flags set in place, and only the nodes it
            // holds are considered, so G3/N1 stays unlicenced.
            Assert.Same(captured, Utility.MarkLicenced(captured, m_server, 2));
            Assert.Equal(new[] { "T1MX/G3/N2" }, Licenced(captured));

            var kept = Utility.RemoveUnlicenced(all);
            Assert.Equal(new[] { "SONET/R2/N1", "SONET/R2/N2", "T1MX/G3/N2" }, Licenced(kept));
            Assert.Empty(Licenced(kept, false));
        }

        [Fact]
        public void EnoughLicencesLicenceEveryNode()
        {
            // The count starts at -1 to show that GetAllNodes overwrites it rather than adding to
            // it.
            int unlicenced = -1;
            var all = Utility.GetAllNodes(m_server, 4, ref unlicenced);

            Assert.Equal(0, unlicenced);
            Assert.Empty(Licenced(all, false));
            // A server with no Root gives null, and so does MarkLicenced given a null server.
            Assert.Null(Utility.GetAllNodes(new Server(), 4, ref unlicenced));
            Assert.Null(Utility.MarkLicenced(new List<Network>(), null, 4));
        }

        [Fact]
        public void UnmatchedCapturedNodesAreUnlicencedAndEmptyBranchesDropped()
        {
            var captured = new List<Network>
            {
                new Network { Name = "SONET", Rings = { new Ring { Number = 2, Nodes = { new Node { Number = 1 }, new Node { Number = 9 } } }, new Ring { Number = 8, Nodes = { new Node { Number = 1 } } } } },
                new Network { Name = "Other", Rings = { new Ring { Number = 1, Nodes = { new Node { Number = 1, IsLicenced = true } } } } }
            };

            Utility.MarkLicenced(captured, m_server, 0);
            // With no licences every flag is cleared, including the one set beforehand on the
            // Other network's node.
            Assert.Empty(Licenced(captured));

            Utility.MarkLicenced(captured, m_server, 1);
            // Node 9, ring 8 and the Other network have no match in the server's tree, so one
            // licence goes only to R2/N1.
            Assert.Equal(new[] { "SONET/R2/N1" }, Licenced(captured));
            var kept = Utility.RemoveUnlicenced(captured);
            // The Other network and ring 8 are left with no licenced node, so both are dropped,
            // leaving one network holding one ring.
            Assert.Single(kept);
            Assert.Single(kept[0].Rings);
        }
    }
}
