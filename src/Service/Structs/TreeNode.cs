/*
 * A mutable tree element linking to its parent, its children and an alternate, each element
 * holding two physical entities.
 */
using System.Collections.Generic;

namespace VALREVEX.Service.Structs
{
	public class TreeNode
	{
		public TreeNode Parent { get; set; }
		public int ParentRelPos { get; set; }
		public Data.IPhysicalEntity Left { get; set; }
		public Data.IPhysicalEntity Right { get; set; }
		public IList<TreeNode> Children { get; set; }
		public TreeNode Alternate { get; set; }
	}
}
