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
			// Read back as uint but written as int; both hold the same four address bytes, and the
			// default 0 yields 0.0.0.0.
			get { return new IPAddress(GE<uint>.GetKey(key_, "PreferredIP", 0)); }

			set { GE<int>.SetKey(key_, "PreferredIP", BitConverter.ToInt32(value.GetAddressBytes(), 0)); }
		}
	}
}
