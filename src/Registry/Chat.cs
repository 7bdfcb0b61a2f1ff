/*
 * Exposes two chat on/off settings as static properties under the Chat section, each reading and
 * writing through GE<bool> with false passed as the read default.
 */
using Microsoft.Win32;

namespace VALREVEX.Registry
{
	public class Chat
	{
		private static string key_ = "Chat";
		public static bool Sound
		{
			get { return GE<bool>.GetKey(key_, "Sound", false); }
			set { GE<bool>.SetKey(key_, "Sound", value); }
		}

		public static bool Popup
		{
			get { return GE<bool>.GetKey(key_, "Popup", false); }
			set { GE<bool>.SetKey(key_, "Popup", value); }
		}
	}
}
