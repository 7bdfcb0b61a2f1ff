/*
 * A plain mutable record of one discovery run; StopDiscovery reads its ID and State.
 */
using VALREVEX.Service.Enums;

namespace VALREVEX.Service.Structs
{
	public class Discovery
	{
		public uint ID;
		public DiscoveryState State;
		public uint Units;
		public uint Nodes;
		public uint FailedNodes;
		public uint Progress;
		public string Range;
	};
}
