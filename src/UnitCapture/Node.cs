/*
 * A node within a ring. Only Number, Checked and NodeID are written to XML. DisplayName, NumUnits
 * and IsLicenced are runtime values that keep their constructor defaults after loading.
 */
using System;

namespace VALREVEX.UnitCapture
{
    [System.Xml.Serialization.XmlRoot("Node")]
    public class Node
    {
        public Node()
        {
            Number = 0;
            DisplayName = "";
            NumUnits = 0;
            IsLicenced = false;
            Checked = false;
        }

        /// <summary>
        /// Copies every property, including NodeID, which the parameterless constructor leaves at
        /// zero.
        /// </summary>
        public Node(Node node)
        {
            Number = node.Number;
            DisplayName = node.DisplayName;
            NumUnits = node.NumUnits;
            IsLicenced = node.IsLicenced;
            Checked = node.Checked;
            NodeID = node.NodeID;
        }

        [System.Xml.Serialization.XmlAttribute]
        public int Number { get; set; }

        [System.Xml.Serialization.XmlIgnore]   
        public string DisplayName { get; set; }

        /// <summary>
        /// Read by Ring.GetTotalUnits when summing a ring's units.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]   
        public int NumUnits { get; set; }

        [System.Xml.Serialization.XmlIgnore]   
        public bool IsLicenced { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool Checked { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public UInt32 NodeID { get; set; }
    }
}
