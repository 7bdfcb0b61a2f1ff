/*
 * Defines SNMP object identifiers, built with SharpSnmpLib's ObjectIdentifier, as shared static
 * fields. Seven of them are the children .1 to .7 of vnEntPhysicalType and are compared against an
 * entity's VendorType, as IsConnected does with vnEntPhysicalTypeNetwork. The last two sit on
 * other branches of the same prefix.
 */
using Lextm.SharpSnmpLib;

namespace VALREVEX.Service
{
	public static class ObjectIdentifiers
	{
		public static ObjectIdentifier vnEntPhysicalType = new ObjectIdentifier("1.3.6.1.4.1.11134.2.1.1.3.1.1");
		public static ObjectIdentifier vnEntPhysicalTypeRoot = new ObjectIdentifier("1.3.6.1.4.1.11134.2.1.1.3.1.1.1");
		public static ObjectIdentifier vnEntPhysicalTypeVLA = new ObjectIdentifier("1.3.6.1.4.1.11134.2.1.1.3.1.1.2");
		public static ObjectIdentifier vnEntPhysicalTypeCraft = new ObjectIdentifier("1.3.6.1.4.1.11134.2.1.1.3.1.1.3");
		public static ObjectIdentifier vnEntPhysicalTypeNetwork = new ObjectIdentifier("1.3.6.1.4.1.11134.2.1.1.3.1.1.4");
		public static ObjectIdentifier vnEntPhysicalTypeRingGroup = new ObjectIdentifier("1.3.6.1.4.1.11134.2.1.1.3.1.1.5");
		public static ObjectIdentifier vnEntPhysicalTypeNode = new ObjectIdentifier("1.3.6.1.4.1.11134.2.1.1.3.1.1.6");
		public static ObjectIdentifier vnEntPhysicalTypePort = new ObjectIdentifier("1.3.6.1.4.1.11134.2.1.1.3.1.1.7");
		public static ObjectIdentifier lenMuxUnits = new ObjectIdentifier("1.3.6.1.4.1.11134.4.2.1.2");
		public static ObjectIdentifier jpaxUnits = new ObjectIdentifier("1.3.6.1.4.1.11134.3.3");
	}
}
