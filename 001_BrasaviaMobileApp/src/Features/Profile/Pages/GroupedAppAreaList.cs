/*
 * A grouped list of home-screen tile view models whose heading switches between the included and
 * excluded localized texts according to its Included flag. It raises a change notification when
 * HasItems changes, and serves list reordering through its IChildCollection Move.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;
using System.ComponentModel;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public class GroupedAppAreaList : ObservableRangeCollection<HomeSettingsTileViewModel>, IChildCollection
    {
        private bool _hasItems;

        /// <summary>
        /// Computed on every read from Included, so the text follows whatever Included holds at
        /// that moment.
        /// </summary>
        public string Heading
        {
            get
            {
                if (!Included)
                    return AppResources.ProfileView_StartPageSettings_Excluded;

                return AppResources.ProfileView_StartPageSettings_Included;
            }
        }

        public bool Included { get; set; }

        public bool HasItems
        {
            get { return _hasItems; }
            set
            {
                // Setting the same value again returns early and raises no PropertyChanged event.
                if (HasItems == value) return;
                _hasItems = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasItems)));
            }
        }

        public GroupedAppAreaList()
        {
            // The field starts false, so this assignment goes through the setter and raises one
            // change notification during construction.
            HasItems = true;
        }

        /// <summary>
        /// Explicit interface implementation that hands the reorder straight to the collection's
        /// own Move.
        /// </summary>
        void IChildCollection.Move(int oldIndex, int newIndex)
        {
            Move(oldIndex, newIndex);
        }
    }
}
