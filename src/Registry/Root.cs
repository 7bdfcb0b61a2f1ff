/*
 * Holds general settings through GE<T>, passing key_ as the section for every value. The two
 * warning timestamps are kept as a long made by DateTime.ToBinary, and ToBinary keeps each value's
 * DateTimeKind. A stored 0 is read back as DateTime.MinValue, which itself encodes to 0, so the
 * minimum value round-trips too.
 */
using System;
using Microsoft.Win32;

namespace VALREVEX.Registry
{
	public class Root
	{
		private static string key_;

		public static bool AlarmsSound
		{
			// The stored value name is AlarmSound, without the s of the property name.
			get { return GE<bool>.GetKey(key_, "AlarmSound", false); }
			set { GE<bool>.SetKey(key_, "AlarmSound", value); }
		}

		/// <summary>
		/// Time in seconds client inactivity before being logged out.
		/// </summary>
		public static int ActivityTimeOut
		{
			// The default is 10*60 = 600 seconds, that is ten minutes.
			get { return GE<int>.GetKey(key_, "ActivityTimeOut", 10*60); }
			set { GE<int>.SetKey(key_, "ActivityTimeOut", value); }
		}

		public static DateTime LastLicenceWarning
		{
			get
			{
				long bin = GE<long>.GetKey(key_, "LastLicenceWarning", 0);
				if (bin == 0) return DateTime.MinValue;

				return DateTime.FromBinary(bin);
			}

			set { GE<long>.SetKey(key_, "LastLicenceWarning", value.ToBinary()); }
		}

		public static DateTime LastCertificateWarning
		{
			get
			{
				long bin = GE<long>.GetKey(key_, "LastCertificateWarning", 0);
				if (bin == 0) return DateTime.MinValue;

				return DateTime.FromBinary(bin);
			}

			set { GE<long>.SetKey(key_, "LastCertificateWarning", value.ToBinary()); }
		}

		public static bool PermissionWarningShown
		{
			get { return GE<bool>.GetKey(key_, "PermissionWarningShown", false); }
			set { GE<bool>.SetKey(key_, "PermissionWarningShown", value); }
		}
	}
}
