/*
 * A ring within a network, holding its nodes. Number, Checked and Nodes are written to XML, while
 * DisplayName is not. GetTotalUnits sums the nodes' NumUnits.
 */
using System.Collections.Generic;
using System.Linq;

namespace VALREVEX.UnitCapture
{
    [System.Xml.Serialization.XmlRoot("Ring")]
    public class Ring
    {
        public Ring()
        {
            Number = 0;
            DisplayName = "";
            Checked = false;
            Nodes = new List<Node>();
        }

        /// <summary>
        /// Copies each node through Node's copy constructor, giving the new ring its own list and
        /// node objects.
        /// </summary>
        public Ring(Ring ring)
        {
            Number = ring.Number;
            DisplayName = ring.DisplayName;
            Checked = ring.Checked;
            Nodes = ring.Nodes.Select(node => new Node(node)).ToList();
        }

        [System.Xml.Serialization.XmlAttribute]
        public int Number { get; set; }

        [System.Xml.Serialization.XmlIgnore]   
        public string DisplayName { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool Checked { get; set; }

        [System.Xml.Serialization.XmlArray]
        public List<Node> Nodes { get; set; }

        /// <summary>
        /// Example: nodes with 4, 0 and 6 units give 10, and an empty list gives 0.
        /// </summary>
        public int GetTotalUnits()
        {
            return Nodes.Sum(n => n.NumUnits);
        }
    }
}
