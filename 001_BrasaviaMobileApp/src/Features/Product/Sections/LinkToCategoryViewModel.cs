/*
 * Represents one category link in a product's category path. It keeps the id and name taken from a
 * CategoryShortModel. Its tap command opens the global product list for that category, then
 * records a select-content analytics event.
 */
using Brasavia.Mobile.App.Business.Common.Service.Category;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Logging;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class LinkToCategoryViewModel : ListItemMinimalBaseViewModel
    {
        private readonly string _categoryId;
        private TapCommand _navigateTo;

        public LinkToCategoryViewModel(CategoryShortModel model)
        {
            _categoryId = model.Id;
            Title = model.Name;
        }

        public string Title { get; }

        /// <summary>
        /// The command is created on first access and reused afterwards, so repeated reads of
        /// NavigateTo return the same instance.
        /// </summary>
        public TapCommand NavigateTo => _navigateTo ?? (_navigateTo = new TapCommand(async () =>
        {
            // Analytics is tracked only after navigation completes. Because of
            // ConfigureAwait(false), the tracking call may run off the UI thread.
            await NavigationHelper.NavigateToGlobalProductListPageAsync(_categoryId, Title).ConfigureAwait(false);
            ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
            {
                {  AnalyticsParameter.ItemId, "parent_category" },
                {  AnalyticsParameter.ContentType, "product" }
            });
        }, false));
    }
}
