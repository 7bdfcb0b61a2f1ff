/*
 * Holds shared regular expressions that split ring, node and path-element strings into capture
 * groups.
 */
using System.Text.RegularExpressions;
using VALREVEX;
using VALREVEX.Service.Data;
using VALREVEX.Service.Enums;

namespace VALREVEX.Service.Extensions
{
	internal static class Utility
	{
		public static Regex m_RingRegex = new Regex(@"([RG])(.+)");
		public static Regex m_NodeRegex = new Regex(@"([RG])(.+)/N(.+)");
		/// <summary>
		/// For example, "A=port12" gives the groups A, port and 12.
		/// </summary>
		public static Regex m_PathElementRegex = new Regex(@"(.+)[=:](\D+)(\d+)");
	}
}
