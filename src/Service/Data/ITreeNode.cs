/*
 * Read-mostly tree node contract: identity, image, units on two sides by reference and ID,
 * children plus two singled-out child links.
 */
using System.Collections.Generic;
using VALREVEX.Service.Enums;

namespace VALREVEX.Service.Data
{
    public interface ITreeNode
    {
        ulong ID { get; }
        uint Signature { get; }
        /// <summary>
        /// Alias is the only member with a setter here.
        /// </summary>
        string Alias { get; set; }
        TreeNodeImages Image { get; }
        string ShortPathElements { get; }
        string Type { get; }

        IUnit LeftUnit { get; }
        ulong LeftUnitID { get; }
        IUnit RightUnit { get; }
        ulong RightUnitID { get; }

        IList<ITreeNode> Children { get; }
        ITreeNode SyncChild { get; }
        ITreeNode OpticChild { get; }
        ulong AlternateTreeNodeID { get; }

        bool Level0 { get; }

    }
}
