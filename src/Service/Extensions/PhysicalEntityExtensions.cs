/*
 * Extension helpers for a graph of physical entities, keyed by PhysicalID and linked both ways
 * through Parents lists and position-keyed Children maps. LinkParentChild builds that graph from a
 * flat list, and the remaining methods assume it has been built: they walk Children downward (name
 * search, unit collection, left/right tree building) or Parents upward (node lookup, SDH
 * resolution, local-unit test). JoinLeftRightSides turns the entity graph into a TreeNode tree
 * that pairs left and right shelves or elements, and links tree nodes that share a unit serial
 * number through Alternate. Other helpers classify entities, build display names and combine
 * operational and alarm state into one display status.
 */
namespace VALREVEX.Service.Extensions
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using VALREVEX.Extensions;
    using Enums;
    using Data;
    using Structs;

    #endregion

    public static class PhysicalEntityExtensions
    {
        #region Functions

        /// <summary>
        /// Indexes the items by PhysicalID, then wires each item to its parents. ToDictionary
        /// throws on a duplicate PhysicalID, and a ParentID missing from the input throws, so the
        /// input must be complete. An empty input returns null instead of an empty dictionary.
        /// Parents are appended rather than replaced, so the items are expected to start unlinked.
        /// </summary>
        public static Dictionary<int, IPhysicalEntity> LinkParentChild(this IEnumerable<IPhysicalEntity> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            var items_dictionary = items.ToDictionary(item => item.PhysicalID);
            
            if (items_dictionary.Count == 0)
            {
                return null;
            }
            
            foreach (var item in items_dictionary)
            {
                foreach (var parent_id in item.Value.ParentIDs)
                {
                    if (!items_dictionary.ContainsKey(parent_id))
                    {
                        throw new Exception("Invalid parent id");
                    }

                    var parent = items_dictionary[parent_id];

                    // The child's back-link is added before its slot in the parent is chosen, so
                    // Parents always follows ParentIDs order even when the Children slot is moved.
                    item.Value.Parents.Add(parent);
                    
                    var parent_rel_position = item.Value.ParentRelPosition;

                    // If two children claim the same position, whichever is processed first keeps
                    // it, and each later one moves to the first free key from 900 upward. Example:
                    // three children at position 3 give keys 3, 900 and 901; if 900 is already
                    // taken, the next one goes to 901 instead.
                    if (parent.Children.ContainsKey(parent_rel_position))
                    {
                        parent_rel_position = 900;
                        
                        while (parent.Children.ContainsKey(parent_rel_position))
                        {
                            ++parent_rel_position;
                        }
                    }

                    parent.Children[parent_rel_position] = item.Value;
                }
            }

            return items_dictionary;
        }

        /// <summary>
        /// Gets the entity itself or a nested child with the specified name, searching the children recursively.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">The entity or name parameter is null.</exception>
        /// <exception cref="System.NullReferenceException">entity.Children or child.Value is null.</exception>
        public static IPhysicalEntity GetChildEntityByName(this IPhysicalEntity entity, string name)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            // The match is tested before Children is read, so a matching leaf never needs a
            // Children map. The search is depth-first and pre-order, and it returns the first
            // match in the Children enumeration order.
            if (entity.Name == name)
            {
                return entity;
            }
            if (entity.Children == null)
            {
                throw new NullReferenceException("entity.Children");
            }
            foreach (var child in entity.Children)
            {
                if (child.Value == null)
                {
                    throw new NullReferenceException("child.Value");
                }
                var child_child = GetChildEntityByName(child.Value, name);
                if (child_child != null)
                {
                    return child_child;
                }
            }
            return null;
        }

        public static IDictionary<string, string> Infos(this IPhysicalEntity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            
            // Passes the four identification strings to Static.SplitInfos and returns its
            // dictionary unchanged.
            return Static.SplitInfos(entity.SerialNumber, entity.HardwareVersion, entity.FirmwareVersion, entity.SoftwareVersion);
        }
        
        /// <summary>
        /// Return the child with the specified parent relative position or null if it doesn't exist.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">value or value.Children is null.</exception>
        public static IPhysicalEntity GetChildEntity(this IPhysicalEntity value, int position)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (value.Children == null)
            {
                throw new ArgumentNullException("value.Children");
            }
            return value.Children.ContainsKey(position) ? value.Children[position] : null;
        }

        /// <summary>
        /// Positions above 1000 carry a shelf number in the thousands, for example 3005 gives shelf
        /// 3, while positions of 1000 or less are used as they are, for example 7 gives 7 and 1000
        /// gives 1000.
        /// </summary>
        private static int ParentRelPosShelfPos(int position)
        {
            return position > 1000 ? position / 1000 : position;
        }

        /// <summary>
        /// The element part is the remainder below 1000, for example 3005 gives 5, and a plain
        /// position such as 7 gives 7.
        /// </summary>
        private static int ParentRelPosElement(int position)
        {
            return position % 1000;
        }

        /// <summary>
        /// Odd shelves count as the left side, for example 3005 (shelf 3) is left and 4005 (shelf
        /// 4) is right.
        /// </summary>
        private static bool ParentRelPosShelfIsLeft(int position)
        {
            return ParentRelPosShelfPos(position) % 2 == 1;
        }

        /// <summary>
        /// Recursively builds one TreeNode for a left/right pair of entities and its whole subtree
        /// of children, pairing children by shelf or element position. Every node holding a unit
        /// with base code 86486 and a non-blank serial number is recorded in index under that
        /// serial, so the public overload can link the duplicates afterwards.
        /// </summary>
        private static TreeNode JoinLeftRightSides(IDictionary<string, List<TreeNode>> index, TreeNode parent, int parent_rel_pos, IPhysicalEntity left, IPhysicalEntity right)
        {
            var result = new TreeNode
            {
                Parent = parent,
                ParentRelPos = parent_rel_pos,
                Left = left,
                Right = right
            };

            if (left != null && left is IUnit && ((IUnit) left).BaseCodeNumber() == 86486)
            {
                if (!string.IsNullOrWhiteSpace(left.SerialNumber))
                {
                    if (!index.ContainsKey(left.SerialNumber))
                    {
                        index.Add(left.SerialNumber, new List<TreeNode>());
                    }
                    // If both sides hold units with the same serial number, this node is listed
                    // twice under that serial.
                    index[left.SerialNumber].Add(result);
                }
            }

            if (right != null && right is IUnit && ((IUnit) right).BaseCodeNumber() == 86486)
            {
                if (!string.IsNullOrWhiteSpace(right.SerialNumber))
                {
                    if (!index.ContainsKey(right.SerialNumber))
                    {
                        index.Add(right.SerialNumber, new List<TreeNode>());
                    }
                    index[right.SerialNumber].Add(result);
                }
            }


            var result_child_parent = result;

            // Node entities whose first vendor-type id is not 4, with no right partner, are split
            // into shelf pairs taken from their own children.
            if (left != null && left.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeNode, out uint[] vnEntPhysicalType) && vnEntPhysicalType.Length > 0 && vnEntPhysicalType[0] != 4 && right == null)
            {
                // A child at position 10 becomes an extra tree level, and all shelf pairs hang
                // under it instead of directly under this node.
                var comm_entity = left.GetChildEntity(10);
                
                if (comm_entity != null)
                {
                    result.Children = new List<TreeNode> { new TreeNode { Parent = result, Left = comm_entity, Right = null } };

                    result_child_parent = result.Children[0];
                }

                // Each odd (left) shelf s is joined with children on shelf s - 1. For example,
                // shelf 3 pairs with shelf 2. A left shelf with no partner gets the default
                // KeyValuePair, whose null Value leaves the right side empty. If several children
                // share a shelf number, every combination produces its own node.
                IEnumerable<TreeNode> result_children = left.Children.Where(left_child => ParentRelPosShelfIsLeft(left_child.Key))
                    .GroupJoin(left.Children, left_child => ParentRelPosShelfPos(left_child.Key) - 1, right_child => ParentRelPosShelfPos(right_child.Key), (left_child, right_children) => new { left_child, right_children })
                    .SelectMany(a => a.right_children.DefaultIfEmpty(), (a, right_child) => JoinLeftRightSides(index, result_child_parent, ParentRelPosShelfPos(a.left_child.Key), a.left_child.Value, right_child.Value));

                // Adds even shelves that no odd shelf claimed as right-only nodes. The comm entity
                // is left out here because it already has its own level.
                result_children = result_children.Concat
                (
                    left.Children.Where(right_child => !ParentRelPosShelfIsLeft(right_child.Key) && right_child.Value != comm_entity && left.Children.Count(left_child => ParentRelPosShelfPos(left_child.Key) - 1 == ParentRelPosShelfPos(right_child.Key)) == 0).Select(right_child => JoinLeftRightSides(index, result_child_parent, ParentRelPosShelfPos(right_child.Key), null, right_child.Value))
                );
                
                // Siblings are ordered by ParentRelPos, which here is the shelf number rather than
                // the full position key.
                result_children = result_children.OrderBy(child => child.ParentRelPos);
                
                result_child_parent.Children = result_children.ToArray();
            }

            else if (left != null && right != null)
            {
                // For two paired entities, children are matched by element number across the
                // sides, for example left 3005 with right 4005, both element 5. A right child with
                // the same PhysicalID as the left child is dropped, so an entity is never paired
                // with itself. The node keeps the left child's full key.
                IEnumerable<TreeNode> result_children = left.Children.GroupJoin(right.Children, left_child => ParentRelPosElement(left_child.Key), right_child => ParentRelPosElement(right_child.Key), (left_child, right_children) => new { left_child, right_children })
                    .SelectMany(a => a.right_children.DefaultIfEmpty(), (a, right_child) => JoinLeftRightSides(index, result, a.left_child.Key, a.left_child.Value, (right_child.Value != null && a.left_child.Value.PhysicalID != right_child.Value.PhysicalID) ? right_child.Value : null));

                // Right children become right-only nodes only when neither the same key nor the
                // same element exists on the left side.
                result_children = result_children.Concat(right.Children.Where(right_child => !left.Children.ContainsKey(right_child.Key) && left.Children.Count(left_child => ParentRelPosElement(left_child.Key) == ParentRelPosElement(right_child.Key)) == 0).Select(right_child => JoinLeftRightSides(index, result, right_child.Key, null, right_child.Value)));

                result_children = result_children.OrderBy(child => child.ParentRelPos);

                result_child_parent.Children = result_children.ToArray();
            }

            else if (right != null)
            {
                IEnumerable<TreeNode> result_children = right.Children.Select(child => JoinLeftRightSides(index, result, child.Key, null, child.Value));

                result_children = result_children.OrderBy(child => child.ParentRelPos);

                result_child_parent.Children = result_children.ToArray();
            }

            else if (left != null)
            {
                IEnumerable<TreeNode> result_children = left.Children.Select(child => JoinLeftRightSides(index, result, child.Key, child.Value, null));

                result_children = result_children.OrderBy(child => child.ParentRelPos);

                result_child_parent.Children = result_children.ToArray();
            }

            else
            {
                // Reached only when both sides are null, which the recursive calls never pass.
                throw new ArgumentOutOfRangeException("at least one of left or right must be present");
            }

            return result;
        }

        /// <summary>
        /// Builds the full tree with the entity as the left side of the root. It then joins every
        /// node that shares a recorded unit serial number into a cycle through Alternate.
        /// </summary>
        public static TreeNode JoinLeftRightSides(this IPhysicalEntity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            var index = new Dictionary<string, List<TreeNode>>();

            var tree_node = JoinLeftRightSides(index, null, entity.ParentRelPosition, entity, null);

            foreach (var kvp in index)
            {
                if (kvp.Value.Count > 1)
                {
                    // Example: three nodes A, B and C for one serial give A to B, B to C and C
                    // back to A. Serials seen only once get no Alternate.
                    for (var i = 0; i<kvp.Value.Count; i++)
                    {
                        kvp.Value[i].Alternate = kvp.Value[(i + 1)%kvp.Value.Count];
                    }
                }
            }

            return tree_node;
        }

        /// <summary>
        /// The interfaces are tested in the order network, ring, node, unit, and the first one the
        /// entity implements decides the result. An unmatched path type returns Unknown instead of
        /// falling through to the later checks. A null entity matches none of them and reaches Uri,
        /// which throws ArgumentNullException.
        /// </summary>
        public static TreeNodeTypes TreeNodeType(this IPhysicalEntity entity)
        {
            if (entity is INetwork)
            {
                var network = (INetwork) entity;

                var network_type = network.Type();

                switch (network_type)
                {
                    case PathType.PATH_SONET:
                        return TreeNodeTypes.SonetSdh;

                    case PathType.PATH_T1:
                        return TreeNodeTypes.T1Mx;

                    default:
                        return TreeNodeTypes.Unknown;
                }
            }

            if (entity is IRing)
            {
                var ring = (IRing)entity;

                var ring_type = ring.Type();

                switch (ring_type)
                {
                    case PathType.PATH_SONET:
                        return TreeNodeTypes.Ring;

                    case PathType.PATH_T1:
                        return TreeNodeTypes.T1Group;

                    default:
                        return TreeNodeTypes.Unknown;
                }
            }

            if (entity is INode)
            {
                var node = (INode) entity;

                var node_type = node.Type();

                switch (node_type)
                {
                    case PathType.PATH_SONET:
                        return TreeNodeTypes.Node;

                    case PathType.PATH_T1:
                        return TreeNodeTypes.T1Node;

                    default:
                        return TreeNodeTypes.Unknown;
                }
            }

            if (entity is IUnit)
            {
                // Only the first parent is checked: a unit under a craft-type entity is local, and
                // any other unit, including one with no parent, is a network unit.
                if (entity.Parents.Count > 0)
                {
                    var parent_entity = entity.Parents[0];

                    if (parent_entity.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeCraft))
                    {
                        return TreeNodeTypes.LocalUnit;
                    } 
                }

                return TreeNodeTypes.NetworkUnit;
            }

            // URI checks come before the vendor-type checks, so an entity with a telnet URI is
            // classed as Telnet even if its vendor type is root or VLA.
            if (!string.IsNullOrWhiteSpace(entity.Uri("telnet")))
            {
                return TreeNodeTypes.Telnet;
            }

            if (!string.IsNullOrWhiteSpace(entity.Uri("http")))
            {
                return TreeNodeTypes.Web;
            }

            if (entity.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeRoot))
            {
                return TreeNodeTypes.Root;
            }

            if (entity.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeVLA))
            {
                return TreeNodeTypes.Comm;
            }

            return TreeNodeTypes.Unknown;
        }
        
        public static string Uri(this IPhysicalEntity entity, string type_prefix)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            if (entity.Uris != null)
            {
                foreach (var uri in entity.Uris)
                {
                    // Matching ignores case under the current culture and only checks the prefix,
                    // so "http" also matches an "https" URI. The first match in Uris order is
                    // returned, and null Uris gives null.
                    if (uri.StartsWith(type_prefix, true, CultureInfo.CurrentCulture))
                    {
                        return uri;
                    }
                }    
            }
            
            return null;
        }

        /// <summary>
        /// Uses the same first-parent craft test as TreeNodeType. An entity with no parents is
        /// never local.
        /// </summary>
        public static bool IsLocal(this IPhysicalEntity unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }
            if (unit.Parents.Count == 0)
            {
                return false;
            }
            var parent_entity = unit.Parents[0];
            return parent_entity.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeCraft);
        }

        /// <summary>
        /// The operational state comes first: no state gives NonColored, unknown gives Disconnected
        /// and disabled gives Dead. Any other state goes on to the alarm bits, which are checked in
        /// priority order: unknown, under repair, the alarm severities, then warning. Any other
        /// nonzero bit is an alarm, and only zero gives Green.
        /// </summary>
        public static OperationalAlarmStatus GetOperationalAlarmStatus(EntityOperState? operational_state, EntityAlarmStatus? alarm_status)
        {
            if (operational_state == null)
            {
                return Enums.OperationalAlarmStatus.NonColored;
            }

            switch ((EntityOperState) operational_state)
            {
                case EntityOperState.unknown:
                    return Enums.OperationalAlarmStatus.Disconnected;

                case EntityOperState.disabled:
                    return Enums.OperationalAlarmStatus.Dead;
            }

            // A null alarm_status makes the lifted expression null, and null != 0 is true, so an
            // enabled entity with no alarm status returns NonColored here.
            if ((alarm_status & EntityAlarmStatus.unknown) != 0)
            {
                return Enums.OperationalAlarmStatus.NonColored;
            }

            if ((alarm_status & EntityAlarmStatus.underRepair) != 0)
            {
                return Enums.OperationalAlarmStatus.UnderRepair;
            }

            if ((alarm_status & (EntityAlarmStatus.critical | EntityAlarmStatus.major | EntityAlarmStatus.minor | EntityAlarmStatus.indeterminate)) != 0)
            {
                return Enums.OperationalAlarmStatus.Alarm;
            }

            if ((alarm_status & EntityAlarmStatus.warning) != 0)
            {
                return Enums.OperationalAlarmStatus.Warning;
            }

            if (alarm_status != 0)
            {
                return Enums.OperationalAlarmStatus.Alarm;
            }

            return Enums.OperationalAlarmStatus.Green;
        }

        public static OperationalAlarmStatus OperationalAlarmStatus(this IPhysicalEntity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            return GetOperationalAlarmStatus(entity.OperationalState, entity.AlarmStatus);
        }

        /// <summary>
        /// Returns the entity itself when its vendor type is a node whose first id equals the
        /// numeric PathType and it implements INode. Otherwise it searches each parent in list
        /// order, recursively upward, and returns the first match or null.
        /// </summary>
        public static INode Node(this IPhysicalEntity entity, PathType type)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            uint[] ids = null;
            if (entity.VendorType.Match(ObjectIdentifiers.vnEntPhysicalTypeNode, out ids) && ids.Length >= 1 && ids[0] == (uint)type && entity is INode)
            {
                return ((INode)entity);
            }
            if (entity.Parents != null && entity.Parents.Count > 0)
            {
                foreach (var parent in entity.Parents)
                {
                    var node = Node(parent, type);
                    if (node != null)
                    {
                        return node;
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Gets all units recursively through the children.
        /// </summary>
        /// <param name="entity">The physical entity to add.</param>
        /// <param name="units">The units dictionary.</param>
        public static void GetUnits(this IPhysicalEntity entity, IDictionary<int, IUnit> units)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (units == null)
            {
                throw new ArgumentNullException("units");
            }
            if (entity.Children == null)
            {
                throw new NullReferenceException("entity.Children");
            }
            // The PhysicalID check stores an entity reached through several parents only once, but
            // its subtree is still walked again on every visit.
            if (entity is IUnit && !units.ContainsKey(entity.PhysicalID))
            {
                units.Add(entity.PhysicalID, (IUnit)entity);
            }
            foreach (var child in entity.Children)
            {
                // A child with a null Value reaches the null check above and throws
                // ArgumentNullException.
                GetUnits(child.Value, units);
            }
        }

        /// <summary>
        /// Gets all units recursively through the children starting at the entity.
        /// </summary>
        /// <param name="entity">The physical entity whose tree should be searched.</param>
        public static IEnumerable<IUnit> GetUnits(this IPhysicalEntity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            // Collects into a fresh dictionary keyed by PhysicalID, so each unit appears once and
            // the entity itself is included if it is a unit.
            var units = new Dictionary<int, IUnit>();
            GetUnits(entity, units);
            return units.Select(unit => unit.Value);
        }

        public static string CompoundAlias(this IPhysicalEntity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            // After the null check the result is always an empty string.
            return "";
        }

        /// <summary>
        /// Builds "alias [core]" when a trimmed alias exists and plain core otherwise. For units
        /// the core is the model name, and WithAddress appends the side and path. Example: alias
        /// "A", model "M", side "Left", position "S1" gives "A [M] [Left, S1]".
        /// </summary>
        public static string DisplayName(this IPhysicalEntity entity, bool WithAddress =false)
        {
            var alias = (entity.Alias ?? "").Trim();
            var name = (entity.Name ?? "").Trim();
            string result = "";

            try
            {
                var eu = entity as IUnit;
                if (eu != null)
                {
                    string model = "";
                    string path = "";

                    if (WithAddress)
                    {
                        string position = (eu.GetShortPathElements() ?? "").Trim();
                        string side = eu.SideText().Trim();
                        // When only one of side or position is non-empty, that one alone forms the
                        // path, and when both are empty no bracket is added.
                        if(position !="" && side != "") {
                            path = side + ", " + position;
                        }
                        else if(position != "") {
                            path = position;
                        }
                        else if(side != "") {
                            path = side;
                        }
                    }

                    model = (entity.ModelName ?? "").Trim();
                    result = model;
                    if(alias != "") {
                        result = alias + " [" + result + "]";
                    }

                    if (path != "")
                    {
                        result = result + " [" + path + "]";
                    }

                    return result;
                }

                var en = entity as INode;
                if (en != null)
                {
                    result = "Node " + en.NodeNo().ToString();
                    if (alias != "")
                    {
                        result = alias + " [" + result + "]";
                    }
                    return result;
                }

                var er = entity as IRing;
                if (er != null)
                {
                    // T1 rings are labelled Group and all other ring types Ring, for example "Ring
                    // 4" or "Group 2".
                    result = (er.Type() == PathType.PATH_T1 ? "Group" : "Ring") + " " + er.RingNo().ToString();
                    if (alias != "")
                    {
                        result = alias + " [" + result + "]";
                    }
                    return result;
                }
            }
            catch
            {
            }

            result = name;
            if (alias != "")
            {
                result = alias + " [" + result + "]";
            }
            return result;
        }
        
        /// <summary>
        /// A compact label that never throws on null: nodes become "N" plus the node number, units
        /// show their model name, and anything else shows its name, with "(unknown)" when that
        /// value is null.
        /// </summary>
        public static string DisplayNameShort(this IPhysicalEntity entity)
        {
            if (entity == null)
            {
                return "(null)";
            }

            var name = entity.Name ?? "(unknown)";

            if (entity is INode)
            {
                return "N" + ((INode) entity).NodeNo();
            }

            if (entity is IUnit)
            {
                return ((IUnit) entity).ModelName ?? "(unknown)";
            }

            return name;
        }

        /// <summary>
        /// Resolves SDH (true) versus SONET (false). A unit decides from its XML definition, and a
        /// node defers to its first optic unit with category 1, left before right. Anything still
        /// undecided goes to its first parent, and an entity with no parent is SONET.
        /// </summary>
        public static bool Sdh(this IPhysicalEntity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            var entityUnit = entity as IUnit;
            if (entityUnit != null)
            {
                XElement unit_el = entityUnit.UnitXML();
                if (unit_el == null)
                {
                    throw new Exception("could not find unit XML");
                }
                var sdh = unit_el.Attribute("sdh").Value;
                if (sdh == "SONET")
                {
                    return false;
                }
                if (sdh == "SDH")
                {
                    return true;
                }
                // With no fixed sdh value, a unit is SDH when its option falls within a window
                // that starts at sdhoption and spans maxoption - minoption. Example: sdhoption 4,
                // minoption 1, maxoption 3 gives the window 4 to 6, so option 5 is SDH and option
                // 7 is not. A unit without sdhoption continues on to the parent check.
                var sdhoption = unit_el.Attribute("sdhoption");
                if (sdhoption != null)
                {
                    var sdhopt = int.Parse(sdhoption.Value);
                    var mino = int.Parse(unit_el.Attribute("minoption").Value);
                    var maxo = int.Parse(unit_el.Attribute("maxoption").Value);
                    var opt = entityUnit.Option();
                    if (opt >= sdhopt && opt <= sdhopt + (maxo - mino))
                    {
                        return true;
                    }
                    return false;
                }
            }
            var entityNode = entity as INode;
            if (entityNode != null)
            {
                IUnit leftu = entityNode.LeftOpticUnit();
                if (leftu != null && leftu.Category() == 1)
                {
                    return leftu.Sdh();
                }
                IUnit rightu = entityNode.RightOpticUnit();
                if (rightu != null && rightu.Category() == 1)
                {
                    return rightu.Sdh();
                }
            }
            // This recursion climbs the Parents chain until some entity gives a definite answer.
            var puc = entity.Parents.FirstOrDefault();
            return puc != null && puc.Sdh();
        }

        #endregion
    }
}
