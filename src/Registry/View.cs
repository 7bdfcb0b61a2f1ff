/*
 * Stores two view settings under the View section through GE<T>, with 0 passed as the read
 * default.
 */
using Microsoft.Win32;

namespace VALREVEX.Registry
{
	public class View
	{
		private const string key_ = "View";
		public static int ViewSelection
		{
			// This is stored under the value name ViewType, not ViewSelection.
			get { return GE<int>.GetKey(key_, "ViewType", 0); }
			set { GE<int>.SetKey(key_, "ViewType", value); }
		}
		public static uint RingNumber
		{
			get { return GE<uint>.GetKey(key_, "RingNumber", 0); }
			set { GE<uint>.SetKey(key_, "RingNumber", value); }
		}
	};
}
