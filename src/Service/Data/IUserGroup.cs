using System.Collections.Generic;
using VALREVEX.Service.Structs;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// User group
    /// </summary>
    public interface IUserGroup
    {
        /// <summary>
        /// Gets user group ID
        /// </summary>
        uint ID { get; }

        /// <summary>
        /// Gets user group name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets indication if this group can discover
        /// </summary>
        bool CanDiscover { get; }

        /// <summary>
        /// Gets indication if this user group is admin group
        /// </summary>
        bool IsAdmin { get; }

        /// <summary>
        /// Gets enumeration of write permissions associated with this group
        /// </summary>
        IEnumerable<WritePermission> WritePermissions { get; }

        /// <summary>
        /// Add write permission
        /// </summary>
        /// <param name="value">Structure containing the permission data</param>
        /// <param name="SessionID">Session indentifier</param>
        void AddWritePermission(WritePermission value, int SessionID);

        /// <summary>
        /// Deletes write permission
        /// </summary>
        /// <param name="value">Structure containing the permission data</param>
        /// <param name="SessionID">Session indentifier</param>
        void DeleteWritePermission(WritePermission value, int SessionID);

        /// <summary>
        /// Save user group changes
        /// </summary>
        /// <param name="addPermissions">Added permissions</param>
        /// <param name="deletePermissions">Deleted permissions</param>
        void SavePermissions(HashSet<WritePermission> addPermissions, HashSet<WritePermission> deletePermissions, int SessionID);

        /// <summary>
        /// Sets indication if this user group can discover
        /// </summary>
        /// <param name="value">true if this group can discover</param>
        void SetCanDiscover(bool value, int SessionID);
    }
}
