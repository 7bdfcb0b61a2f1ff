using System;
using Lextm.SharpSnmpLib;
using VALREVEX.Service.Enums;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// Pyhsical entity interface
    /// </summary>
    public interface IPhysicalEntity
    {
        /// <summary>
        /// Set / Get physicalID index - unified between Server and Client
        /// </summary>
        int PhysicalID { get; }

        /// <summary>
        /// Structure containing the PhysicalIDs of the parent nodes of the physical entity.
        /// </summary>
        int[] ParentIDs { get; }

        /// <summary>
        /// Structure containing the PhysicalIDs of the child nodes of the physical entity.
        /// </summary>
        System.Collections.Generic.IDictionary<int, IPhysicalEntity> Children { get; }

        /// <summary>
        /// Structure containing the parent nodes of the physical entity.
        /// </summary>
        System.Collections.Generic.IList<IPhysicalEntity> Parents { get; }

        /// <summary>
        /// Operational status of the physical entity as defined in RFC 4133
        /// </summary>
        EntityOperState? OperationalState { get; set; }

        /// <summary>
        /// Alarm status of the physical entity
        /// </summary>
        EntityAlarmStatus? AlarmStatus { get; set; }

        /// <summary>
        /// Relative position of the physical entity within its parent
        /// </summary>
        int ParentRelPosition { get; }

        /// <summary>
        /// Indication of Field changeable entity as defined in RFC 4133
        /// </summary>
        bool IsFRU { get; }

        /// <summary>
        /// Description of the physical entity
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Indication of the manufacturing specific OID of the physical entity as defined in RFC 4133
        /// </summary>
        ObjectIdentifier VendorType { get; }

        /// <summary>
        /// Get the local name for the physical entity, i.e. Shelf port0
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Get the serial number for the physical entity
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Get the hardware version for the physical entity
        /// </summary>
        string HardwareVersion { get; }

        /// <summary>
        /// Get the firmware version for the physical entity
        /// </summary>
        string FirmwareVersion { get; }

        /// <summary>
        /// Get the software version for the physical entity
        /// </summary>
        string SoftwareVersion { get; }

        /// <summary>
        /// Get the model name for the physical entity
        /// </summary>
        string ModelName { get; }

        /// <summary>
        /// Get / set the user assigned alias for the physical entity
        /// </summary>
        string Alias { get; set; }

        /// <summary>
        /// Get the valrevex-snmp://IP address/OID URI(s) to access SNMP data regarding the physical entity
        /// (Uri URI: valrevex-snmp://127.0.0.1/attribute.oid)
        /// </summary>
        System.Collections.Generic.IEnumerable<String> Uris { get; }

        /// <summary>
        /// Returns true if alias can be modified at runtime
        /// </summary>
        bool CanSetAlias { get; }
    }
}
