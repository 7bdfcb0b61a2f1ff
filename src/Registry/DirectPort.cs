/*
 * Stores four integer values under the DirectPort section through GE<int>, with 0 passed as the
 * read default. The value names Top, Left, Width and Height are the same as in MainForm; only the
 * section name keeps the two sets apart.
 */
using Microsoft.Win32;

namespace VALREVEX.Registry
{
	public class DirectPort
	{
		private static string key_ = "DirectPort";
		public static int Top
		{
			get { return GE<int>.GetKey(key_, "Top", 0); }
			set { GE<int>.SetKey(key_, "Top", value); }
		}

		public static int Left
		{
			get { return GE<int>.GetKey(key_, "Left", 0); }
			set { GE<int>.SetKey(key_, "Left", value); }
		}

		public static int Width
		{
			get { return GE<int>.GetKey(key_, "Width", 0); }
			set { GE<int>.SetKey(key_, "Width", value); }
		}

		public static int Height
		{
			get { return GE<int>.GetKey(key_, "Height", 0); }
			set { GE<int>.SetKey(key_, "Height", value); }
		}
	};
}
