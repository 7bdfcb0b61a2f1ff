/*
 * Reads licence features from the XML text that a passport holds. Each extension method asks
 * GetComponent for one element, found by local name in the root element's namespace, and turns its
 * text into a flag, a number or a date. ShowLicenceExpiryWarning combines the expiry date with the
 * last warning time kept in VALREVEX.Registry.Root to decide whether to show a modal message box.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using VALREVEX.Service.Data;
using System.Xml.Linq;

namespace VALREVEX.Service.Extensions
{
	public static class PassportExtensions
	{
		/// <summary>
		/// Shared by all calls. It is cleared while a warning box is open and set again only when
		/// the box returns OK; if it returns anything else, later calls show nothing.
		/// </summary>
		static bool licenseWarningDismissed = true;

		/// <summary>
		/// Parses the whole licence on every call and uses only the first matching descendant. An
		/// absent element yields default_value, and malformed XML throws from XDocument.Parse.
		/// </summary>
		private static string GetComponent(IPassport passport, string node, string default_value)
		{
			if (passport == null)
				throw new ArgumentNullException("passport");

			string license = passport.License;
			if (string.IsNullOrEmpty(license))
			{
				throw new Exception("passport.License is NULL");
			}
			XDocument doc = XDocument.Parse(license);

			// Because the root's namespace is used, an element in any other namespace is not
			// found.
			XElement element = doc.Descendants(doc.Root.Name.Namespace + node).FirstOrDefault();
			if (element != null)
			{
				return element.Value;
			}
			else
				return default_value;
		}

		public static string Customer(this IPassport passport)
		{
			return GetComponent(passport, "CustomerName", "");
		}

		public static int NumberOfSnmpLicenses(this IPassport passport)
		{
			// Only the exact text "Yes" gives 1, so "yes" or "True" gives 0.
			return GetComponent(passport, "VSNMP", "No") == "Yes" ? 1 : 0;
		}

		public static int NumberOfBackupLicenses(this IPassport passport)
		{
			return GetComponent(passport, "ALTTRF", "No") == "Yes" ? 1 : 0;
		}

		public static int NumberOfBulkRssLicenses(this IPassport passport)
		{
			return GetComponent(passport, "BULKRSS", "No") == "Yes" ? 1 : 0;
		}

		public static int NumberOfClearCountersLicenses(this IPassport passport)
		{
			return GetComponent(passport, "CLEARCOUNTERS", "No") == "Yes" ? 1 : 0;
		}

		public static int NumberOfLocalLicenses(this IPassport passport)
		{
			// A missing element gives 0, and non-numeric text throws FormatException.
			return int.Parse(GetComponent(passport, "PORTS", "0"));
		}

		public static int NumberOfNetworkLicenses(this IPassport passport)
		{
			return GetComponent(passport, "VNI", "No") == "Yes" ? 1 : 0;
		}

		public static int NumberOfTrafficLicenses(this IPassport passport)
		{
			return int.Parse(GetComponent(passport, "TM", "0"));
		}

		public static int NumberOfVsaLicenses(this IPassport passport)
		{
			return int.Parse(GetComponent(passport, "VSA", "0"));
		}

		public static DateTime PinExpiryDate(this IPassport passport)
		{
			string t = GetComponent(passport, "PinExpiryDate", "");
			if (string.IsNullOrEmpty(t))
			{
				throw new Exception("Invalid License File");
			}
			// DateTime.Parse reads the text with the current culture's formats.
			return DateTime.Parse(t);
		}

		public static DateTime LicenseExpiryDate(this IPassport passport)
		{
			string t = GetComponent(passport, "LicenseExpiryDate", "");
			if (string.IsNullOrEmpty(t))
			{
				throw new Exception("Invalid License File");
			}
			return DateTime.Parse(t);
		}

		public static bool ShowLicenceExpiryWarning(this IPassport passport)
		{
			if (passport == null)
				return false;

			string message;
			try
			{
				message = "";
				DateTime last_time = VALREVEX.Registry.Root.LastLicenceWarning;
				// The cast truncates, so a warning 7.9 hours ago counts as 7.
				long last_time_hours = (long)(DateTime.Now - last_time).TotalHours;
				var licenseExpiryDate = passport.LicenseExpiryDate();
				// Truncates toward zero: 13.9 days gives 13, and half a day past expiry gives 0,
				// which still warns.
				long daysLeft = (int)((licenseExpiryDate - DateTime.Now).TotalDays);
				if (daysLeft < 0)
					return false;

				// Under 14 days it warns every 6 hours; up to 60 days, every 24. With 30 days left
				// and a warning 10 hours ago, no message is set.
				if (daysLeft < 14 && last_time_hours >= 6)
					message = "VistaNET's license file will expire in " + daysLeft +
						" days. A new license is required to prevent network management " +
						"interruptions. Contact your administrator or Example Vendor Support to " +
						"renew the license file (support@vendor.example or visit www.vendor.example)";
				else if (daysLeft <= 60 && last_time_hours >= 24)
					message = "VistaNET's license file will expire on " + licenseExpiryDate.ToShortDateString() +
						". A new license is required to prevent network management interruptions. " +
						"Contact your administrator or Example Vendor Support to renew the license " +
						"file (support@vendor.example or visit www.vendor.example)";

				if (message != "" && licenseWarningDismissed)
				{
					licenseWarningDismissed = false;
					// The stamp is written before the box opens, so the interval counts from when
					// the warning was shown.
					VALREVEX.Registry.Root.LastLicenceWarning = DateTime.Now;
					if (DialogResult.OK == MessageBox.Show(message, "VistaNET License expiry warning", MessageBoxButtons.OK))
						licenseWarningDismissed = true;
					return true;
				}
			}
			catch
			{
			}
			// Any exception, such as a missing expiry date, ends here with no warning.
			return false;
		}

		public static bool TN1U(this IPassport passport)
		{
			// A missing element reads as "No" and gives false, while an empty element throws.
			string t = GetComponent(passport, "TN1U", "No");
			if (string.IsNullOrEmpty(t))
			{
				throw new Exception("Invalid License File");
			}
			return t == "Yes";
		}
	}
}
