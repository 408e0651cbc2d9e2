/*
 * Wraps one search filter value for a filter list. It reads the id, title and hit count from the
 * model and writes the selection back into it.
 */
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Brasavia.Mobile.App.Common;
using GalaSoft.MvvmLight;
using Newtonsoft.Json.Linq;

namespace Brasavia.Mobile.App.Features.Search.ListHeader.Popup
{
    public class SearchFilterItemViewModel : ListItemMinimalBaseViewModel
    {
        /// <summary>
        /// The same model object is read by the getters below and changed by Selected.
        /// </summary>
        public SearchFilterValue Model;
        private bool _selected;

        public SearchFilterItemViewModel(string parent, SearchFilterValue model)
        {
            this.Model = model;
            Parent = parent;
        }

        public string Id => this.Model.Id;
        public string Title => this.Model.Name;
        public int Hits => this.Model.Hits;
        public string Parent { get; }

        public bool Selected
        {
            get => _selected;
            set
            {
                // The change notification is raised only when the value differs, but the next line
                // runs on every set, so Model.IsEnabled always matches the last value assigned.
                Set(ref _selected, value, false, "Selected");
                this.Model.IsEnabled = value;
            }
        }
    }
}
