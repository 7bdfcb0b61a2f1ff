/*
 * A selectable network in a capture definition, holding its rings. Name, Checked and Rings are
 * written to XML, but DisplayName is not, so it is empty after loading. GetTotalUnits adds up the
 * unit counts of all its rings.
 */
using System.Collections.Generic;
using System.Linq;

namespace VALREVEX.UnitCapture
{
    [System.Xml.Serialization.XmlRoot("Network")]
    public class Network
    {
        public Network()
        {
            Name = "";
            DisplayName = "";
            Checked = false;
            Rings = new List<Ring>();
        }

        /// <summary>
        /// Copies each ring through Ring's copy constructor, so the new network owns separate ring
        /// and node objects.
        /// </summary>
        public Network(Network network)
        {
            Name = network.Name;
            DisplayName = network.DisplayName;
            Checked = network.Checked;
            Rings = network.Rings.Select(ring => new Ring(ring)).ToList();
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlIgnore]   
        public string DisplayName { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public  bool Checked { get; set; }

        [System.Xml.Serialization.XmlArray]
        public List<Ring> Rings { get; set; }

        public int GetTotalUnits()
        {
            // Ring totals come from NumUnits, which is not serialized, so a freshly loaded tree
            // totals zero.
            return Rings.Sum(r => r.GetTotalUnits());
        }
    }
}
