using System.Collections.Generic;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// Interface implemented by monitorable group
    /// </summary>
    public interface IGroup
    {
        /// <summary>
        /// Returns the name of this group
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns indication of datapath position
        /// </summary>
        short DependsOnPath { get; }

        /// <summary>
        /// Returns indication if is used in traffic profiling
        /// </summary>
        bool UsedForTraffic { get; }

        /// <summary>
        /// Indicates if this group is NMS
        /// </summary>
        bool NMS { get; }

        /// <summary>
        /// Returns enumarated collection of datapoints in this group
        /// </summary>
        IList<IDatapoint> Datapoints { get; }

        /// <summary>
        /// Gets data in the group
        /// </summary>
        /// <returns>2d array of values</returns>
        string[][] DatapointsValues();

        /// <summary>
        /// Gets datapoint index by datapoint name
        /// </summary>
        /// <param name="name">datapoint name</param>
        /// <returns>datapoint index</returns>
        int DatapointIndexByName(string name);
    }
}
