using System.Collections.Generic;

namespace VALREVEX.Service.Data
{
    /// <summary>
    /// Passport
    /// </summary>
    public interface IPassport
    {
        /// <summary>
        /// Gets enumerated user list 
        /// </summary>
        IEnumerable<IUser> Users { get; }

        /// <summary>
        /// Add new user
        /// </summary>
        /// <param name="Name">Login name</param>
        /// <param name="FullName">Full/real name</param>
        /// <param name="Email">email</param>
        /// <param name="GroupID">User group ID</param>
        /// <param name="Psw">Password</param>
        /// <param name="SessionID">Session indentifier</param>
        void AddUser(string Name, string FullName, string Email, uint GroupID, ulong Psw, int SessionID);

        /// <summary>
        /// Deletes specified user information
        /// </summary>
        /// <param name="UserID">User ID</param>
        /// <param name="SessionID">Session indentifier</param>
        void DeleteUser(uint UserID, int SessionID);

        /// <summary>
        /// Gets eumerated user group list
        /// </summary>
        IEnumerable<IUserGroup> UserGroups { get; }

        /// <summary>
        /// Add user group
        /// </summary>
        /// <param name="GroupName">Group name</param>
        /// <param name="SessionID">Session indentifier</param>
        /// <returns>Group ID</returns>
        uint AddUserGroup(string GroupName, int SessionID);

        /// <summary>
        /// Deletes specified user group
        /// </summary>
        /// <param name="GroupID">Group ID</param>
        /// <param name="SessionID">Session indentifier</param>
        void DeleteUserGroup(uint GroupID, int SessionID);

        /// <summary>
        /// Checks if specified user group is Admin
        /// </summary>
        /// <param name="GroupID">Group ID</param>
        /// <returns>Returns true if group is Admin</returns>
        bool IsAdmin(uint GroupID);

        /// <summary>
        /// Gets license
        /// </summary>
        string License { get; }

        /// <summary>
        /// Gets indication if this license has a valid license PIN
        /// </summary>
        bool HasValidLicensePIN { get; }

        /// <summary>
        /// Sets PIN
        /// </summary>
        string LicensePIN { set; }

        /// <summary>
        /// Imports user profiles from another database file
        /// </summary>
        /// <param name="Filename">Filename of the other database</param>
        void ImportUserProfileDatabase(string Filename);

        /// <summary>
        /// Gets passport version number
        /// </summary>
        ushort PassportVersion { get; }
    }
}
