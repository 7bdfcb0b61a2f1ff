/*
 * Stores seven values under the section named Position, whatever each value holds. ShowPaths goes
 * through GE<bool>, and the other six go through GE<int>, with 0 or false passed as the read
 * default. Top, Left, Width and Height repeat the value names used in DirectPort but sit in a
 * different section, so they do not share storage with it.
 */
using Microsoft.Win32;

namespace VALREVEX.Registry
{
	public class MainForm
	{
		private const string key_ = "Position";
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
		public static int Tree
		{
			get { return GE<int>.GetKey(key_, "Tree", 0); }
			set { GE<int>.SetKey(key_, "Tree", value); }
		}
		public static int WindowState
		{
			get { return GE<int>.GetKey(key_, "WindowState", 0); }
			set { GE<int>.SetKey(key_, "WindowState", value); }
		}
		public static bool ShowPaths
		{
			get { return GE<bool>.GetKey(key_, "ShowPaths", false); }
			set { GE<bool>.SetKey(key_, "ShowPaths", value); }
		}
	};
}
