// Plain stand-in for the management service's objects: the physical entities that the service
// reports and the management client links with the library's LinkParentChild. It commands no unit.
using System;
using System.Collections.Generic;
using Lextm.SharpSnmpLib;
using VALREVEX.Service.Data;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Extensions;
using VALREVEX.Service.Structs;

namespace ManagementService
{
    /// <summary>
    /// A physical entity with settable properties; Children and Parents start empty.
    /// </summary>
    public class PhysicalEntity : IPhysicalEntity
    {
        public PhysicalEntity()
        {
            ParentIDs = new int[0];
            Children = new Dictionary<int, IPhysicalEntity>();
            Parents = new List<IPhysicalEntity>();
        }

        public int PhysicalID { get; set; }
        public int[] ParentIDs { get; set; }
        public IDictionary<int, IPhysicalEntity> Children { get; set; }
        public IList<IPhysicalEntity> Parents { get; set; }
        public EntityOperState? OperationalState { get; set; }
        public EntityAlarmStatus? AlarmStatus { get; set; }
        public int ParentRelPosition { get; set; }
        public bool IsFRU { get; set; }
        public string Description { get; set; }
        public ObjectIdentifier VendorType { get; set; }
        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public string HardwareVersion { get; set; }
        public string FirmwareVersion { get; set; }
        public string SoftwareVersion { get; set; }
        public string ModelName { get; set; }
        public string Alias { get; set; }
        public IEnumerable<string> Uris { get; set; }
        public bool CanSetAlias { get; set; }
    }

    /// <summary>
    /// A SONET/SDH or T1/E1 network.
    /// </summary>
    public class NetworkEntity : PhysicalEntity, INetwork
    {
        public ulong ID { get; set; }
    }

    /// <summary>
    /// A ring or a ring group.
    /// </summary>
    public class RingEntity : PhysicalEntity, IRing
    {
        public ulong ID { get; set; }
        public void SetPositions(int SysX, int SysY) { throw new NotSupportedException(); }
        public int SysX { get { throw new NotSupportedException(); } }
        public int SysY { get { throw new NotSupportedException(); } }
    }

    /// <summary>
    /// A node; only its left status is held.
    /// </summary>
    public class NodeEntity : PhysicalEntity, INode
    {
        public ulong LeftStatus { get; set; }
        public void SetPosition(int X, int Y) { throw new NotSupportedException(); }
        public int X { get { throw new NotSupportedException(); } }
        public int Y { get { throw new NotSupportedException(); } }
        public ulong DefaultNodeTieID { get { throw new NotSupportedException(); } }
        public IEnumerable<NodeTieInfoItem> NodeTieInfos { get { throw new NotSupportedException(); } }
        public IEnumerable<NodeTieItem> GetNodeTies(ulong tie_node_id) { throw new NotSupportedException(); }
        public void SetTie(ulong tie_node_id, int X, int Y, IEnumerable<NodeTieItem> ties) { throw new NotSupportedException(); }
        public void EraseTie(ulong tie_node_id) { throw new NotSupportedException(); }
        public ulong RightNodeID { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public ulong RightStatus { get { throw new NotSupportedException(); } }
        public void ResetServUnit(int SessionID) { throw new NotSupportedException(); }
    }

    /// <summary>
    /// A unit. Its groups come from the library's unit definitions; the values read for each
    /// group are kept in GroupData.
    /// </summary>
    public class UnitEntity : PhysicalEntity, IUnit
    {
        private IList<IGroup> m_groups;

        public UnitEntity()
        {
            GroupData = new Dictionary<int, string[][]>();
            Refreshed = new List<int>();
        }

        public string Address { get; set; }
        public byte Side { get; set; }

        /// <summary>
        /// Values by group index, then datapoint index, then item.
        /// </summary>
        public Dictionary<int, string[][]> GroupData { get; private set; }

        /// <summary>
        /// The group indexes whose subscriptions were refreshed, in call order.
        /// </summary>
        public List<int> Refreshed { get; private set; }

        public IList<IGroup> Groups()
        {
            return m_groups ?? (m_groups = this.CreateGroups());
        }

        public string[][] GetGroupData(int group)
        {
            string[][] data;
            return GroupData.TryGetValue(group, out data) ? data : null;
        }

        public void RefreshSubscription(int group)
        {
            Refreshed.Add(group);
        }

        /// <summary>
        /// Stores a written value where GetGroupData hands it back.
        /// </summary>
        public void SetValue(int group, int datapoint, int item, string value)
        {
            var datapoints = Groups()[group].Datapoints;
            string[][] data;
            if (!GroupData.TryGetValue(group, out data))
                GroupData[group] = data = new string[datapoints.Count][];
            if (data[datapoint] == null)
                data[datapoint] = new string[datapoints[datapoint].NumberOfItems];
            data[datapoint][item] = value;
        }

        public ulong FirstTreeNodeID { get { throw new NotSupportedException(); } }
        public bool IsConnected() { throw new NotSupportedException(); }
        public ulong Subpath { get { throw new NotSupportedException(); } }
        public bool UsedForTraffic { get { throw new NotSupportedException(); } }
        public void Reset(int SessionID) { throw new NotSupportedException(); }
        public void UpgradeFirmware(string filename) { throw new NotSupportedException(); }
        public void SetTime(DateTime dt) { throw new NotSupportedException(); }
        public void DeleteGroupData() { throw new NotSupportedException(); }
    }

    /// <summary>
    /// A port of a unit.
    /// </summary>
    public class UnitPortEntity : PhysicalEntity, IUnitPort
    {
    }
}
