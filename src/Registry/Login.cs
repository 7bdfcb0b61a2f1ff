/*
 * Keeps login-related values under the Login section: two strings read with an empty-string
 * default, a uint and a ulong. Each property goes straight to GE<T>, so every get and set is a
 * separate call with nothing cached here.
 */
using Microsoft.Win32;

namespace VALREVEX.Registry
{
    public class Login
    {
        private static string key_ = "Login";
        public static string Admin
        {
            get { return GE<string>.GetKey(key_, "Admin", ""); }
            set { GE<string>.SetKey(key_, "Admin", value); }
        }

        public static string User
        {
            get { return GE<string>.GetKey(key_, "User", ""); }
            set { GE<string>.SetKey(key_, "User", value); }
        }
        public static uint Time
        {
            get { return GE<uint>.GetKey(key_, "Time", 0); }
            set { GE<uint>.SetKey(key_, "Time", value); }
        }
        public static ulong MaxSessionHours
        {
            // 9 is passed as the read default, unlike the zero and empty defaults elsewhere in
            // this class.
            get { return GE<ulong>.GetKey(key_, "MaxSessionHours", 9); }
            set { GE<ulong>.SetKey(key_, "MaxSessionHours", value); }
        }
    }
}
