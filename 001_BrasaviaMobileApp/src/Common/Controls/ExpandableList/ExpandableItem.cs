/*
 * Base view model for one row of a tree shown as a flat list. Each row records its depth, its
 * parent's Id and whether it can expand or be selected. Its Expanded state drives the Collapsed
 * flag and the chevron icon. ExpandableListViewModel reads these values to insert and remove child
 * rows.
 */
using GalaSoft.MvvmLight;

namespace Brasavia.Mobile.App.Common.Controls.ExpandableList
{
    public abstract class ExpandableItem : ListItemMinimalBaseViewModel, IExpandableItem
    {
        private bool _parentExpanded;
        private bool _previousSiblingExpanded;
        private bool _expanded;

        public abstract string Name { get; }
        public abstract string Id { get; }

        /// <summary>
        /// Creates a top-level row: level 1 with ParentId "0". The list view model matches ParentId
        /// against the parent's Id to find a row's children.
        /// </summary>
        protected ExpandableItem(bool isExpandable, bool expandOnSelect, bool isSelectable)
        {
            ParentId = "0";
            Level = 1;
            IsExpandable = isExpandable;
            ExpandOnSelected = expandOnSelect;
            IsSelectable = isSelectable;
        }

        /// <summary>
        /// Creates a nested row. parentId must equal the parent's Id, or collapsing the parent will
        /// not find this row.
        /// </summary>
        protected ExpandableItem(int level, string parentId, bool isExpandable, bool expandOnSelect, bool isSelectable)
        {
            ParentId = parentId;
            Level = level;
            IsExpandable = isExpandable;
            ExpandOnSelected = expandOnSelect;
            IsSelectable = isSelectable;
        }

        public int Level { get; }
        public bool IsExpandable { get; }
        public bool ExpandOnSelected { get; }
        public bool IsSelectable { get; }
        
        public bool ParentExpanded
        {
            get => _parentExpanded;
            set => Set(ref _parentExpanded, value);
        }

        public bool PreviousSiblingExpanded
        {
            get => _previousSiblingExpanded;
            set => Set(ref _previousSiblingExpanded, value);
        }
        
        public bool Expanded
        {
            get => _expanded;
            set
            {
                // Returns early when the value is unchanged, so the notifications and OnExpanded
                // run only on a real change.
                if (value == _expanded)
                {
                    return;
                }

                Set(ref _expanded, value);
                // Collapsed and ArrowImage are computed from Expanded, so bindings learn of their
                // change only through these explicit notifications.
                RaisePropertyChanged(() => Collapsed);
                RaisePropertyChanged(() => ArrowImage);

                OnExpanded();
            }
        }

        public bool Collapsed => !Expanded;

        public string ParentId { get; }

        public string ArrowImage => Expanded ? "Icons.icon__arrow--chevron--up.svg" : "Icons.icon__arrow--chevron--down.svg";

        /// <summary>
        /// Hook that runs after the notifications on each real change of Expanded, both expanding
        /// and collapsing. The base does nothing.
        /// </summary>
        public virtual void OnExpanded()
        {
        }
    }
}
