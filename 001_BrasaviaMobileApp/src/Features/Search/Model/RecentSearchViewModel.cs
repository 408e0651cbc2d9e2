/*
 * Wraps a recent-search model as a list item, exposing its text and type plus a selectable flag
 * stored through the base class's Set helper.
 */
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Search.Model
{
    public class RecentSearchViewModel : ListItemMinimalBaseViewModel
    {
        public RecentSearchModel Model { get; }

        private bool _selected;

        public RecentSearchViewModel(RecentSearchModel model)
        {
            Model = model;
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                Set(ref _selected, value);
            }
        }

        /// <summary>
        /// Reads the wrapped model on every access rather than keeping a copy.
        /// </summary>
        public string Text => Model.Value;
        public RecentSearchType Type => Model.SearchType;
    }
}
