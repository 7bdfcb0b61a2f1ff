// Plain stand-in for the management service's objects: the passport and the log. The passport
// holds only a licence text that a test's own call sets; it makes, checks or accepts no licence.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VALREVEX;
using VALREVEX.Service.Data;

namespace ManagementService
{
    /// <summary>
    /// The user and licence store; License is null until set, and no licence PIN is ever valid.
    /// </summary>
    public class Passport : IPassport
    {
        public string License { get; set; }

        public bool HasValidLicensePIN
        {
            get { return false; }
        }

        public IEnumerable<IUser> Users { get { throw new NotSupportedException(); } }
        public void AddUser(string Name, string FullName, string Email, uint GroupID, ulong Psw, int SessionID) { throw new NotSupportedException(); }
        public void DeleteUser(uint UserID, int SessionID) { throw new NotSupportedException(); }
        public IEnumerable<IUserGroup> UserGroups { get { throw new NotSupportedException(); } }
        public uint AddUserGroup(string GroupName, int SessionID) { throw new NotSupportedException(); }
        public void DeleteUserGroup(uint GroupID, int SessionID) { throw new NotSupportedException(); }
        public bool IsAdmin(uint GroupID) { throw new NotSupportedException(); }
        public string LicensePIN { set { throw new NotSupportedException(); } }
        public void ImportUserProfileDatabase(string Filename) { throw new NotSupportedException(); }
        public ushort PassportVersion { get { throw new NotSupportedException(); } }
    }

    /// <summary>
    /// A log that keeps what is written, in order.
    /// </summary>
    public class Log : ILogProvider
    {
        public Log()
        {
            Entries = new List<Tuple<string, EventLogEntryType>>();
        }

        public List<Tuple<string, EventLogEntryType>> Entries { get; private set; }

        public void WriteEntry(string message, EventLogEntryType type)
        {
            Entries.Add(Tuple.Create(message, type));
        }

        public void DebugEntry(string message) { throw new NotSupportedException(); }
        public void Dispose() { throw new NotSupportedException(); }
    }
}
