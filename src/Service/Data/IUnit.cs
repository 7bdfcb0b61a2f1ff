using System;
using System.Collections.Generic;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Structs;
using VALREVEX.Service.Data.Snmp;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// Unit
    /// </summary>
    public interface IUnit : IPhysicalEntity
    {
        /// <summary>
        /// Gets the management network address
        /// </summary>
        string Address { get; }

        /// <summary>
        /// Gets first tree node ID used by the User Interface
        /// </summary>
        ulong FirstTreeNodeID { get; }

        /// <summary>
        /// Validates SNMP connection to unit
        /// </summary>
        bool IsConnected();

        /// <summary>
        /// Gets subpath
        /// </summary>
        ulong Subpath { get; }

        /// <summary>
        /// Gets node side
        /// </summary>
        byte Side { get; }

        /// <summary>
        /// Gets indication if the unit is used in traffic profiling
        /// </summary>
        bool UsedForTraffic { get; }

        /// <summary>
        /// Reset Unit
        /// </summary>
        /// <param name="SessionID">Session indentifier</param>
        void Reset(int SessionID);

        /// <summary>
        /// Updates unit software
        /// </summary>
        /// <param name="filename">Filename to update</param>
        void UpgradeFirmware(string filename);

        /// <summary>
        /// Sets unit time
        /// </summary>
        /// <param name="dt">Date time</param>
        void SetTime(DateTime dt);

        /// <summary>
        /// Refresh datapoint subscription for specified group index
        /// </summary>
        /// <param name="group">Group index defining which type of data is to be retrieved</param>
        void RefreshSubscription(int group);

        /// <summary>
        /// Removes all datapoint data in groups 1, 4 and 5
        /// </summary>
        void DeleteGroupData();

        /// <summary>
        /// Gets 2 dimensional array of datapoint data for specified group
        /// </summary>
        /// <param name="group">Group index defining which type of data is to be retrieved</param>
        /// <returns>2 dimensional array of datapoint data.</returns>
        string[][] GetGroupData(int group);

        /// <summary>
        /// Gets groups
        /// </summary>
        IList<IGroup> Groups();
    }
}
