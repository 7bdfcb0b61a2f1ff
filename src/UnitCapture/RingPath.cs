/*
 * The address of one ring, given as a network name and a ring number, as kept in
 * ResumeInfo.RingsComplete. Unlike NodePath, it defines no ordering or equality of its own.
 */
namespace VALREVEX.UnitCapture
{
    [System.Xml.Serialization.XmlRoot("RingPath")]
    public class RingPath
    {
        public RingPath(string network, int ring)
        {
            this.Network = network;
            this.Ring = ring;
        }

        public RingPath(RingPath ringpath)
        {
            this.Network = ringpath.Network;
            this.Ring = ringpath.Ring;
        }

        private RingPath() { }

        [System.Xml.Serialization.XmlAttribute]
        public string Network { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int Ring { get; set; }
    }
}
