/*
 * The address of a network, ring or node, given as a network name plus ring and node numbers.
 * Alerts and the completed-node lists use it. ToString renders the address as text. CompareTo and
 * the nested comparers order or match paths by the path type that
 * Static.GetPathTypeFromNetworkName derives from the network name, not by the name itself. Two
 * paths on differently named networks of the same type therefore compare equal when their ring and
 * node match.
 */
using System;

namespace VALREVEX.UnitCapture
{
    [System.Xml.Serialization.XmlRoot("NodePath")]
    public class NodePath : IComparable<NodePath> 
    {
        public override String ToString() 
        { 
            // The network named "t1mx", in any letter case, labels its rings with G, and all
            // others use R.
            string r_name = (Network != null && Network.ToLower() == "t1mx") ? "G" : "R";
            if (string.IsNullOrWhiteSpace(Network)) return "unknown";
            // A ring or node of zero or less counts as absent, so the text stops early. Example:
            // network "Net", ring 3, node 0 gives "Net/R3"; with node 5 it gives "Net/R3/N5".
            if (Ring <= 0) return Network;
            if (Node <= 0) return Network + "/" + r_name + Ring;
            return Network + "/" + r_name + Ring + "/N" + Node;
        }

        public NodePath(string network = "", int ring = 0, int node = 0)
        {
            this.Network = network;
            this.Ring = ring;
            this.Node = node;
        }

        public NodePath(NodePath nodepath)
        {
            this.Network = nodepath.Network;
            this.Ring = nodepath.Ring;
            this.Node = nodepath.Node;
        }

        private NodePath() { }

        [System.Xml.Serialization.XmlAttribute]
        public string Network { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int Ring { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int Node { get; set; }

        /// <summary>
        /// Orders by path type first, then by ring, then by node. A null other throws.
        /// </summary>
        public int CompareTo(NodePath other)
        {
            VALREVEX.Service.Enums.PathType ptype_this = Static.GetPathTypeFromNetworkName(Network);
            VALREVEX.Service.Enums.PathType ptype_other = Static.GetPathTypeFromNetworkName(other.Network);

            int cmp = ptype_this.CompareTo(ptype_other);
            if (cmp != 0) return cmp;

            cmp = Ring.CompareTo(other.Ring);
            if (cmp != 0) return cmp;

            return Node.CompareTo(other.Node);
        }

        /// <summary>
        /// Sorts by ring number first, so every ring 1 entry, whatever its path type, comes before
        /// ring 2. Path type and then node break ties.
        /// </summary>
        public class LicencingComparer : System.Collections.Generic.IComparer<NodePath>
        {
            public int Compare(NodePath x, NodePath y)
            {
                int cmp;
                cmp = x.Ring.CompareTo(y.Ring);
                if (cmp != 0) return cmp;


                VALREVEX.Service.Enums.PathType ptype_x = Static.GetPathTypeFromNetworkName(x.Network);
                VALREVEX.Service.Enums.PathType ptype_y = Static.GetPathTypeFromNetworkName(y.Network);

                cmp = ptype_x.CompareTo(ptype_y);
                if (cmp != 0) return cmp;

                return x.Node.CompareTo(y.Node); 
            }
        }

        /// <summary>
        /// Equality follows CompareTo. The hash mixes the same three parts, so paths that compare
        /// equal hash alike.
        /// </summary>
        private class EqualityComparer : System.Collections.Generic.IEqualityComparer<NodePath>
        {
            public bool Equals(NodePath x, NodePath y)
            {
                return x.CompareTo(y) == 0;
            }

            public int GetHashCode(NodePath obj)
            {
                return Static.GetPathTypeFromNetworkName(obj.Network).GetHashCode() ^ obj.Ring.GetHashCode() ^ obj.Node.GetHashCode();
            }
        }
    }
}
