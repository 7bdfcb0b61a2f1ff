using System;
using System.Net;
using Microsoft.Win32;

namespace VALREVEX.Registry
{
	public class VSA
	{
		private const string key_ = "VSA";
		public static IPAddress PreferredIP
		{
			// Read back as the int it is written as, then made into the address as uint; the default
			// 0 yields 0.0.0.0.
			get { return new IPAddress((uint)GE<int>.GetKey(key_, "PreferredIP", 0)); }

			set { GE<int>.SetKey(key_, "PreferredIP", BitConverter.ToInt32(value.GetAddressBytes(), 0)); }
		}
	}
}
