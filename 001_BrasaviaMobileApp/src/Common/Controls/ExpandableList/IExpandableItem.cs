namespace Brasavia.Mobile.App.Common.Controls.ExpandableList
{
    public interface IExpandableItem : IListItem
    {
        /// <summary>
        /// A unique set of id's that specifies the tree path to this item.
        /// The set usually has the format "itemid,parentid,grandparentid"
        /// </summary>
        string Id { get; }
        /// <summary>
        /// Level is the depth in the tree, which matches the number of ids in Id.
        /// </summary>
        string Name { get; }
        int Level { get; }
        bool IsSelectable { get; }
        bool IsExpandable { get; }
        /// <summary>
        /// The property setter should also expand all parents to true.
        /// </summary>
        bool Expanded { get; set; }
        bool ExpandOnSelected { get; }
        string ArrowImage { get; }
        /// <summary>
        /// Matches the second id in Id; empty for top-level items.
        /// </summary>
        string ParentId { get; }
        /// <summary>
        /// Kept per item so a row can hide itself when its parent collapses.
        /// </summary>
        bool ParentExpanded { get; set; }
        bool PreviousSiblingExpanded { get; set; }
    }
}
