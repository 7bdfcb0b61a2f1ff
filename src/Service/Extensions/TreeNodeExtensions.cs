/*
 * Extension methods that navigate a tree of TreeNode values. Each node holds up to two physical
 * entities, Left and Right, plus a Parent link and Children. Most lookups read the node's first
 * present entity through LeftMost. If its vendor type or interface isn't the one sought, they
 * recurse to Parent, so the answer comes from the nearest match at or above the node, and reaching
 * the root gives a default. Alias and SetAlias treat the two entities as one paired value.
 * GetUnits instead walks down through Children, collecting unit entities keyed by physical ID.
 */
using System;
using System.Collections.Generic;
using VALREVEX.Extensions;
using VALREVEX.Service.Data;
using VALREVEX.Service.Enums;
using VALREVEX.Service.Structs;

namespace VALREVEX.Service.Extensions
{
    public static class TreeNodeExtensions
    {
        public static PathType NetworkType(this TreeNode treenode)
        {
            if (treenode == null)
            {
                throw new ArgumentNullException("treenode");
            }
            // The walk checks the node's own entity before looking at Parent, so a root whose
            // entity is a network still reports its own type rather than PATH_LOCAL.
            var value = treenode.LeftMost();
            if (value == null)
            {
                throw new ArgumentNullException("treenode.LeftMost()");
            }
            uint[] ids;
            // The trailing component after the network prefix is the path type, but only when
            // exactly one such component exists. Any other shape is treated as not a network, and
            // the walk moves up.
            if (value.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeNetwork, out ids) && ids.Length == 1)
            {
                return (PathType)ids[0];
            }
            if (treenode.Parent == null)
            {
                return PathType.PATH_LOCAL;
            }
            return treenode.Parent.NetworkType();
        }
        /// <summary>
        /// Prefers Left's alias and falls back to Right's when Left is absent or its alias is
        /// blank. If Left's alias is null and there is no Right, the null is returned as is.
        /// </summary>
        public static String Alias(this TreeNode value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            string alias = "";

            if (value.Left != null)
            {
                alias = value.Left.Alias;
            }

            if (string.IsNullOrWhiteSpace(alias) && value.Right != null)
            {
                alias = value.Right.Alias;
            }

            return alias;
        }

        /// <summary>
        /// Writes the same alias to both entities, so Alias reads it back whichever side is
        /// present.
        /// </summary>
        public static void SetAlias(this TreeNode entity, string value)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (entity.Left != null)
            {
                entity.Left.Alias = value;
            }
            if (entity.Right != null)
            {
                entity.Right.Alias = value;
            }
        }

        /// <summary>
        /// Walks up to the nearest node-typed entity and returns its name. It returns "" if the
        /// root is passed without a match, and it throws if any node on the way has no entity.
        /// </summary>
        public static String NodeName(this TreeNode value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var entity = value.LeftMost();
            if (entity == null)
            {
                // No left or right entity
                throw new Exception("TreeNode has no entities");
            }

            if (entity.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeNode))
            {
                return entity.Name;
            }

            if (value.Parent == null)
            {
                return "";
            }
            return value.Parent.NodeName();
        }

        /// <summary>
        /// Same upward walk as NodeName, but it stops at the nearest network-typed entity.
        /// </summary>
        public static String SectionName(this TreeNode value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var entity = value.LeftMost();
            if (entity == null)
            {
                // No left or right entity
                throw new Exception("TreeNode must have at least one entity");
            }

            if (entity.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeNetwork))
            {
                return entity.Name;
            }

            if (value.Parent == null)
            {
                return "";
            }
            return value.Parent.SectionName();
        }

        /// <summary>
        /// Returns the nearest tree node whose entity is a network, ring group or node. The root is
        /// returned without inspecting its entity, so an empty root doesn't throw.
        /// </summary>
        public static TreeNode NetworkOrNode(this TreeNode value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // This test comes before LeftMost, which means the root ends every walk even when it
            // matches none of the three types.
            if (value.Parent == null)
            {
                return value;
            }

            var entity = value.LeftMost();
            if (entity == null)
            {
                // No left or right entity
                throw new Exception("TreeNode must have at least one entity");
            }

            if (entity.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeNetwork))
            {
                return value;
            }
            if (entity.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeRingGroup))
            {
                return value;
            }
            if (entity.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeNode))
            {
                return value;
            }

            return value.Parent.NetworkOrNode();
        }

        // return the id of the nearest network, ring or node at or above this
        // return 0 at the root
        public static UInt64 NodalScope(this TreeNode value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // root is zero
            if (value.Parent == null)
            {
                return 0;
            }

            var entity = value.LeftMost();
            if (entity == null)
            {
                // No left or right entity
                throw new Exception("TreeNode must have at least one entity");
            }

            // These are runtime interface tests rather than vendor type matches. The order decides
            // the result for an entity that implements several of them: INetwork wins, then INode,
            // then IRing.
            if (entity is INetwork)
            {
                return ((INetwork)entity).ID;
            }
            if (entity is INode)
            {
                return ((INode)entity).ID();
            }
            if (entity is IRing)
            {
                return ((IRing)entity).ID;
            }

            return value.Parent.NodalScope();
        }

        /// <summary>
        /// Builds a display name from the node's first entity, passing fixed words through
        /// translate. Root-typed entities become "Network". Ring-group and node entities rewrite
        /// their name through regexes keyed on the first trailing identifier component, and any
        /// other entity keeps its Name. A non-blank alias wraps the result. For example, a root
        /// whose alias is "Main", with a translate that returns its input, yields "Main (Network)".
        /// </summary>
        public static String ScopeName(this TreeNode value, Func<String, String> translate)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (translate == null)
            {
                throw new ArgumentNullException("translate");
            }

            var entity = value.LeftMost();
            if (entity == null)
            {
                // No left or right entity
                throw new Exception("TreeNode must have at least one entity");
            }
            var result = entity.Name;

            uint[] ids;
            if (entity.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeRoot))
            {
                result = translate("Network");
            }
            else if (entity.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeRingGroup, out ids) && ids.Length >= 1)
            {
                // A value of 2 labels the regex match as a ring and 3 as a group. Other values
                // leave the name untouched. The replacement keeps the regex's second capture after
                // the translated word.
                uint ring_type = ids[0];
                switch (ring_type)
                {
                    case 2:
                        result = Utility.m_RingRegex.Replace(result, String.Format("{0} $2", translate("Ring")));
                        break;
                    case 3:
                        result = Utility.m_RingRegex.Replace(result, String.Format("{0} $2", translate("Group")));
                        break;
                    default:
                        break;
                }
            }
            else if (entity.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeNode, out ids) && ids.Length >= 1)
            {
                // Same 2 and 3 selection as for ring groups. The node replacement keeps the second
                // and third captures, placing the translated "Node" word between them.
                uint parent_type = ids[0];
                switch (parent_type)
                {
                    case 2:
                        result = Utility.m_NodeRegex.Replace(result, String.Format("{0} $2 {1} $3", translate("Ring"), translate("Node")));
                        break;
                    case 3:
                        result = Utility.m_NodeRegex.Replace(result, String.Format("{0} $2 {1} $3", translate("Group"), translate("Node")));
                        break;
                    default:
                        break;
                }
            }

            if (!String.IsNullOrWhiteSpace(entity.Alias))
            {
                return String.Format("{0} ({1})", entity.Alias, result);
            }
            return result;
        }

        /// <summary>
        /// Collects every unit entity in this subtree into a dictionary keyed by PhysicalID.
        /// Because entries are assigned with the indexer, a later unit with the same PhysicalID
        /// replaces an earlier one instead of throwing.
        /// </summary>
        public static Dictionary<int, IUnit> GetUnits(this TreeNode value)
        {
            var result = new Dictionary<int, IUnit>();
            value.GetUnits(ref result);
            return result;
        }

        private static void GetUnits(this TreeNode value, ref Dictionary<int, IUnit> result)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Both sides are added before the craft check, so a craft node's own units are still
            // collected; only its descendants are skipped.
            if (value.Left != null && value.Left is IUnit)
            {
                result[value.Left.PhysicalID] = (IUnit)value.Left;
            }
            if (value.Right != null && value.Right is IUnit)
            {
                result[value.Right.PhysicalID] = (IUnit)value.Right;
            }

            // don't add units below a craft entity
            if (value.Left != null && value.Left.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeCraft))
            {
                return;
            }

            foreach (var branch in value.Children)
            {
                branch.GetUnits(ref result);
            }
        }


        /// <summary>
        /// Delegates to the entity-level TreeNodeType of Left, or of Right when Left is absent. A
        /// node with neither entity is Unknown.
        /// </summary>
        public static TreeNodeTypes TreeNodeType(this TreeNode treenode)
        {
            if (treenode == null)
            {
                throw new ArgumentNullException("treenode");
            }

            if (treenode.Left != null)
            {
                return treenode.Left.TreeNodeType();
            }
            if (treenode.Right != null)
            {
                return treenode.Right.TreeNodeType();
            }

            return TreeNodeTypes.Unknown;
        }

        /// <summary>
        /// Returns Left, or Right when Left is null, and null when both are missing. Callers above
        /// throw on that null rather than skip the node.
        /// </summary>
        public static IPhysicalEntity LeftMost(this TreeNode treenode)
        {
            if (treenode == null)
            {
                throw new ArgumentNullException("treenode");
            }

            return treenode.Left != null ? treenode.Left : treenode.Right;
        }
    }
}
