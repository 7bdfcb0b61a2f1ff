using System;
using System.Collections.Generic;
using Lextm.SharpSnmpLib;
using VALREVEX.Service.Enums;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// Interface implemented by monitorable datapoint
    /// </summary>
    public interface IDatapoint
    {
        /// <summary>
        /// Allowed Tags as described in GDP
        /// </summary>
        byte[] AllowedTags { get; }

        /// <summary>
        /// Returns description of allowed value
        /// </summary>
        /// <param name="index">value index</param>
        /// <returns>value description</returns>
        string AllowedValueDescription(int index);

        /// <summary>
        /// Gets Severity acording to the current value
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>Severity</returns>
        DatapointValueStatus ValueStatus(string value);

        /// <summary>
        /// Gets Tag value acording to the current value
        /// </summary>
        /// <param name="value">Value string</param>
        /// <returns>Tag value</returns>
        byte ValueTag(string value);

        /// <summary>
        /// Returns list of allowed values for this datapoint
        /// </summary>
        string[] AllowedValues { get; }

        /// <summary>
        /// Returns datapoint description
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Returns initialization datapoint name
        /// </summary>
        string InitDpName { get; }

        /// <summary>
        /// Returns datapoint name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns datapoint units
        /// </summary>
        string Units { get; }

        /// <summary>
        /// Returns datapoint access code
        /// </summary>
        byte Access { get; }

        /// <summary>
        /// Returns datapoint type
        /// </summary>
        DatapointTypes Type { get; }

        /// <summary>
        /// Returns number of items associated with this datapoint
        /// </summary>
        int NumberOfItems { get; }

        /// <summary>
        /// Indicates if this datapoint is used for traffic profiling
        /// </summary>
        bool UsedForTraffic { get; }

        /// <summary>
        /// Returns OID
        /// </summary>
        ObjectIdentifier OID { get; }

        /// <summary>
        /// Returns status OID
        /// </summary>
        ObjectIdentifier StatusOID { get; }

        /// <summary>
        /// Returns text OID
        /// </summary>
        ObjectIdentifier TextOID { get; }

        /// <summary>
        /// Gets start instance index
        /// </summary>
        uint StartInstanceIndex { get; }

        /// <summary>
        /// Retrieves the current values for the specified datapoint
        /// </summary>
        /// <param name="values">Values data</param>
        /// <param name="status">Status data</param>
        /// <param name="text">Text data</param>
        /// <returns>Array of properly formated value strings</returns>
        string[] TranslateData(IDictionary<uint, Variable> values, IDictionary<uint, Variable> status, IDictionary<uint, Variable> text);

        /// <summary>
        /// Returns properly formated value string
        /// </summary>
        /// <param name="index">value instance index</param>
        /// <returns>properly formated value string</returns>
        string Value(int index);
    }
}
