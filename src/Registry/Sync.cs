/*
 * Stores one string, MasterPath, under the Sync section through GE<string>, read with an
 * empty-string default.
 */
using Microsoft.Win32;

namespace VALREVEX.Registry
{
	public class Sync
	{
		private static string key_ = "Sync";
		public static string MasterPath
		{
			get { return GE<string>.GetKey(key_, "MasterPath", ""); }
			set { GE<string>.SetKey(key_, "MasterPath", value); }
		}
	};
}
