/*
 * Packs a network type, domain and node number into one identifier and unpacks it again.
 * ServerExtensions uses these parts to find networks and rings from an identifier.
 */
using System;
using VALREVEX.Service.Enums;

namespace VALREVEX.Service.Structs
{
	public static class NodeID
	{
		static public ulong Pack(PathType type, uint domain, uint node)
		{
			uint t = (uint) type;
			t &= 0xF;
			domain &= 0xFF;
			node &= 0xFFFFF;
			// The layout is type in bits 28–31, domain in 20–27 and node in 0–19. Oversized inputs
			// are masked, so node 0x1FFFFF keeps only 0xFFFFF. The shift is done in 32-bit uint.
			return (ulong) ((t << 28) | (domain << 20) | node);
		}

		static public PathType GetType(ulong value)
		{
			return (PathType) ((value >> 28) & 0xF);
		}

		static public uint GetDomain(ulong value)
		{
			return (uint) ((value >> 20) & 0xFF);
		}

		static public uint GetNode(ulong value)
		{
			return (uint) (value & 0xFFFFF);
		}

		static public string GetNodeString(ulong value)
		{
			var type = GetType(value);
			var node = GetNode(value);

			// For PATH_T1 nodes above 255, bits 13–19 print as a two-digit district and bits 0–12
			// as a four-digit exchange. Anything else prints the plain node number.
			if (type == PathType.PATH_T1 && node > Byte.MaxValue)
			{
				var domain = (node >> 20) & 0x0F;
				var district = (node >> 13) & 0x7F;
				var exchange = node & 0x1FFF;
				return domain == 0 ? string.Format("XX-{0:00}-{1:0000}", district, exchange) : string.Format("{0:00}-{1:00}-{2:0000}", domain, district, exchange);
			}

			return node.ToString();
		}

	}
}
