/*
 * A tappable button that has two modes, chosen by its constructor. The five-argument constructor
 * creates a category button whose Select command opens the product list for that category id, name
 * and page title. The two-argument constructor creates a service link: it only sets the
 * description text and the _serviceLink flag, and Select opens the service page. Both modes pass
 * on the same LorderenContext. The command is created on first read and reused afterwards.
 */
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Features.Car.Find.Models
{
    public class CarPartsButtonViewModel : ListItemMinimalBaseViewModel
    {
        private readonly LorderenContext _lorderenContext;
        /// <summary>
        /// True only when created through the two-argument constructor.
        /// </summary>
        private readonly bool _serviceLink;

        private TapCommand _select;

        public CarPartsButtonViewModel(string id, string name, string pageTitle, string description, LorderenContext lorderenContext)
        {
            _lorderenContext = lorderenContext;
            PageTitle = pageTitle;
            Id = id;
            Name = name;
            Description = description;
        }
        /// <summary>
        /// In this mode Id, Name and PageTitle stay null, and Select never uses them.
        /// </summary>
        public CarPartsButtonViewModel(string buttonText, LorderenContext lorderenContext)
        {
            _lorderenContext = lorderenContext;
            _serviceLink = true;
            Description = buttonText;
        }

        public string PageTitle { get; }
        public string Id { get; }
        public string Name { get; }
        public string Description { get; }

        public TapCommand Select => _select ?? (_select = new TapCommand(async () =>
        {
            if (_serviceLink)
            {
                await NavigationHelper
                    .NavigateToLorderenServicePageAsync(_lorderenContext);
            }
            else
            {
                // Passes the category id, name and title on; the list page gets them back as its
                // query properties.
                await
                    NavigationHelper
                    .NavigateToLorderenProductListPageAsync(_lorderenContext, PageTitle, Id, Name)
                    .ConfigureAwait(false);
            }
        }));
    }
}
