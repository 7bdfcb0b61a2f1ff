namespace VALREVEX.Service.Data
{
    /// <summary>
    /// User
    /// </summary>
    public interface IUser
    {
        /// <summary>
        /// Gets user ID
        /// </summary>
        uint ID { get; }

        /// <summary>
        /// Gets parent group ID
        /// </summary>
        uint GroupID { get; }

        /// <summary>
        /// Gets user name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets user full name
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Gets user email
        /// </summary>
        string Email { get; }

        /// <summary>
        /// Gets user password
        /// </summary>
        ulong Psw { get; }

        /// <summary>
        /// Returns indicator if this is a linked account
        /// </summary>
        /// <returns></returns>
        bool IsLinkedAccount();

        /// <summary>
        /// Sets user profile
        /// </summary>
        /// <param name="Name">User name</param>
        /// <param name="FullName">Full name</param>
        /// <param name="Email">Email address</param>
        /// <param name="Psw">User password</param>
        void SetUserInfo(string Name, string FullName, string Email, uint GroupID, ulong Psw, int SessionID);
    }
}
