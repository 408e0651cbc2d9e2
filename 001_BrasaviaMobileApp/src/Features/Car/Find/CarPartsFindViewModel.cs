/*
 * View model for a car-parts finder page that builds a mixed list of headers, category rows and
 * buttons for one car and sends taps on that list to product or category pages. Shell query values
 * pick one of three modes: main, sub-category or service. The cached navigation JSON supplies the
 * LorderenContext. That context has to be applied in UseNavigationCache before any refresh,
 * because RefreshAsync does nothing while it is null. RefreshAsync gathers every row into a local
 * list and then swaps the whole Items collection on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Car.Find.Controls;
using Brasavia.Mobile.App.Features.Car.Find.Models;
using Flurl.Http;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    /// <summary>
    /// Shell copies the "serviceview" and "categoryid" query values into these properties. The
    /// service value is only tested for being non-empty, while the category value is also matched
    /// against category Ids during refresh.
    /// </summary>
    [QueryProperty(nameof(ServiceViewParameter), "serviceview")]
    [QueryProperty(nameof(CategoryIdParameter), "categoryid")]
    public class CarPartsFindViewModel : PageBaseViewModel
    {
        private readonly ILorderenService _lorderenService;

        /// <summary>
        /// Null until UseNavigationCache gets non-blank JSON; RefreshAsync returns early without
        /// touching Items while it is null.
        /// </summary>
        private LorderenContext _currentLorderenContext;

        private bool _isServiceView;

        private bool _isSubView;
        /// <summary>
        /// The three mode flags are computed together in UseNavigationCache, and IsMainView is true
        /// only when neither of the other two is set.
        /// </summary>
        private bool _isMainView;
        public string ServiceViewParameter { get; set; }

        public string CategoryIdParameter { get; set; }


        /// <summary>
        /// Never edited row by row; each refresh replaces its full contents at once on the UI
        /// thread.
        /// </summary>
        public ObservableRangeCollection<IListItem> Items { get; }

        public CarPartsCarInfoControlViewModel CarInfo { get; }

        public bool IsServiceView
        {
            get => _isServiceView;
            set => Set(ref _isServiceView, value);
        }

        public bool IsSubView
        {
            get => _isSubView;
            set => Set(ref _isSubView, value);
        }

        public bool IsMainView
        {
            get => _isMainView;
            set => Set(ref _isMainView, value);
        }

        private TapCommand _showImportantInfo;
        /// <summary>
        /// Created on first access through ??=, so bindings keep getting the same command instance.
        /// </summary>
        public TapCommand ShowImportantInfo => _showImportantInfo ??= new TapCommand(async () =>
        {
            var page = new CarPartImportantInfoPopup
            {
                BindingContext = new PopUpPageBaseViewModel()
            };

            await App.AppShell.PopUp.PushAsync(page).ConfigureAwait(false);
        });

        private TapCommand<IListItem> _select;
        public TapCommand<IListItem> Select => _select ??= new TapCommand<IListItem>(async item =>
        {
            // Header rows and buttons carry no navigation here, so a tap on them is ignored.
            if (item is CarPartsListHeaderViewModel || item is CarPartsButtonViewModel)
            {
                return;
            }

            if (item is CarPartsCategoryViewModel menuCategory)
            {
                var subCategories = menuCategory.SubCategories;
                // A null SubCategories makes this compare null with 1, which is false, so the tap
                // falls through to the category page. With exactly one sub-category, the user
                // skips the category page and lands on its product list, titled with the parent
                // category name.
                if (subCategories?.Count() == 1)
                {
                    var firstSubCategory = subCategories.FirstOrDefault();
                    await NavigationHelper.NavigateToLorderenProductListPageAsync(
                        _currentLorderenContext,
                        CarInfo.PageTitle,
                        firstSubCategory.CategoryId,
                        menuCategory.Name).ConfigureAwait(false);
                }
                else
                {
                    await NavigationHelper.NavigateToLorderenCategoryPageAsync(menuCategory.Id, _currentLorderenContext).ConfigureAwait(false);
                }
            }
            else if (item is CarPartsServiceCategoryViewModel serviceCategory)
            {
                // Same routing as for main categories, applied to service categories.
                var subCategories = serviceCategory.SubCategories;
                if (subCategories?.Count() == 1)
                {
                    var firstSubCategory = subCategories.FirstOrDefault();
                    await NavigationHelper.NavigateToLorderenProductListPageAsync(
                        _currentLorderenContext,
                        CarInfo.PageTitle,
                        firstSubCategory.CategoryId,
                        serviceCategory.Name).ConfigureAwait(false);
                }
                else
                {
                    await NavigationHelper.NavigateToLorderenCategoryPageAsync(serviceCategory.Id, _currentLorderenContext).ConfigureAwait(false);
                }
            }
            else if (item is CarPartsCategoryItemViewModel carPart)
            {
                // A leaf row opens the product list using its own Id and Name.
                await NavigationHelper.NavigateToLorderenProductListPageAsync(
                    _currentLorderenContext,
                    CarInfo.PageTitle,
                    carPart.Id,
                    carPart.Name).ConfigureAwait(false);
            }
        });

        public CarPartsFindViewModel(
            ILorderenService lorderenService,
            IUserAccountCache userAccountCache)
        {
            _lorderenService = lorderenService;

            Items = new ObservableRangeCollection<IListItem>();

            // The callback is wrapped in a WeakAction, and empty messages are dropped. A non-empty
            // message is set as ConfirmationMessage on the UI thread, because the callback may run
            // off it.
            CarInfo = new CarPartsCarInfoControlViewModel(userAccountCache, new GalaSoft.MvvmLight.Helpers.WeakAction<string>((str) =>
            {
                if (string.IsNullOrEmpty(str))
                {
                    return;
                }

                Dispatcher.RunOnUiThread(() =>
                {
                    ConfirmationMessage = str;
                });
            }));
        }

        protected override void UseNavigationCache(string cachedModelJson)
        {
            // A blank cache leaves the flags and context unchanged, so a later refresh finds no
            // context and does nothing.
            if (string.IsNullOrWhiteSpace(cachedModelJson))
            {
                return;
            }

            // Example: serviceview=1 with no categoryid gives IsServiceView true, IsSubView false
            // and IsMainView false. If both values are set, both flags are true and main mode is
            // off.
            IsServiceView = !string.IsNullOrEmpty(ServiceViewParameter);
            IsSubView = !string.IsNullOrEmpty(CategoryIdParameter);
            IsMainView = !IsServiceView && !IsSubView;

            var lorderenContext = Newtonsoft.Json.JsonConvert.DeserializeObject<LorderenContext>(cachedModelJson);
            _currentLorderenContext = lorderenContext;

            CarInfo.Refresh(
                _currentLorderenContext.LicensePlate,
                _currentLorderenContext.ModelName);

            Title = CarInfo.PageTitle;
        }

        /// <summary>
        /// Refreshing only when not yet loaded keeps the current list when the user comes back to
        /// the page.
        /// </summary>
        protected override void WhenEnter()
        {
            if (!IsLoaded)
            {
                Refresh.Execute(null);
            }
        }

        protected override void WhenLeave()
        { }

        protected override async Task RefreshAsync(object parameter)
        {
            // Loading cannot be cancelled; every call receives CancellationToken.None.
            var cancellationToken = CancellationToken.None;

            if (_currentLorderenContext == null)
            {
                return;
            }

            var licensePlateNo = _currentLorderenContext.LicensePlate;

            var itemsToAdd = new List<IListItem>();

            // The category service is only queried in main and sub modes; service mode skips this
            // block.
            if (IsMainView || IsSubView)
            {
                // get main Lorderen Categories
                var lorderenCategories = await GetLorderenCategoriesAsync(_currentLorderenContext, cancellationToken).ConfigureAwait(false);
                if (lorderenCategories != null && lorderenCategories.Any())
                {
                    if (IsMainView)
                    {
                        // add to list from lorderen
                        itemsToAdd.Add(new MainCarPartsListHeaderViewModel(licensePlateNo));

                        itemsToAdd.AddRange(lorderenCategories);
                    }
                    else if (IsSubView)
                    {
                        // add header
                        var mainCategory = lorderenCategories.FirstOrDefault(x => x.Id == CategoryIdParameter);
                        if (mainCategory?.SubCategories?.Any() == true)
                        {
                            itemsToAdd.Add(new SubCarPartsListHeaderViewModel(licensePlateNo, mainCategory.Name));

                            // add to list from lorderen
                            itemsToAdd.AddRange(mainCategory.SubCategories.Select(x => new CarPartsCategoryItemViewModel(mainCategory.Id, x)));

                            // add show all button
                            itemsToAdd.Add(new CarPartsButtonViewModel(
                                mainCategory.Id,
                                mainCategory.Name,
                                CarInfo.PageTitle,
                                $"{AppResources.CarPartsFindView_ShowAllFor} {mainCategory.Name?.ToLower()}",
                                _currentLorderenContext));
                        }
                        else
                        {
                            // When no main category matches, or the match has no sub-categories,
                            // the same Id is looked up among the full service categories, with
                            // recommendedOnly false.
                            var serviceCategories = await GetServiceCategoriesAsync(_currentLorderenContext, false, cancellationToken).ConfigureAwait(false);

                            var service = serviceCategories?.FirstOrDefault(x => x.Id == CategoryIdParameter);
                            if (service?.SubCategories?.Any() == true)
                            {
                                itemsToAdd.Add(new SubCarPartsListHeaderViewModel(licensePlateNo, service.Name));

                                itemsToAdd.AddRange(service.SubCategories.Select(x => new CarPartsCategoryItemViewModel(service.Id, x)));

                                itemsToAdd.Add(new CarPartsButtonViewModel(
                                    service.Id,
                                    service.Name,
                                    CarInfo.PageTitle,
                                    $"{AppResources.CarPartsFindView_ShowAllFor} {service.Name?.ToLower()}",
                                    _currentLorderenContext));
                            }
                        }
                    }
                }
            }

            // get latest milage and service
            if ((IsMainView || IsServiceView) && !string.IsNullOrEmpty(licensePlateNo))
            {
                // extended car info
                var extendedCarInfo = await GetCarExtendedInfoAsync(licensePlateNo, cancellationToken).ConfigureAwait(false);

                if (extendedCarInfo != null)
                {
                    // update page title
                    CarInfo?.Refresh(extendedCarInfo);

                    // get lorderen service
                    var serviceCategories = await GetServiceCategoriesAsync(_currentLorderenContext, !IsServiceView, cancellationToken).ConfigureAwait(false);

                    if (serviceCategories != null && serviceCategories.Any())
                    {
                        if (IsMainView)
                        {
                            // Main Service Header
                            var milageFriendlyName = $"{extendedCarInfo.LatestMilageInKm:N0} km";
                            var serviceFriendlyName = extendedCarInfo.MonthAndYearManufacturedFriendlyName;

                            itemsToAdd.Add(new ServiceCarPartsListHeaderViewModel(
                                licensePlateNo,
                                milageFriendlyName,
                                serviceFriendlyName));
                        }
                        else if (IsServiceView)
                        {
                            // Main Service Header
                            var makeFriendlyName = FormatBrand(extendedCarInfo.Brand);

                            itemsToAdd.Add(new ServiceCarPartsListHeaderViewModel(
                                licensePlateNo,
                                makeFriendlyName));
                        }

                        // add to list
                        itemsToAdd.AddRange(serviceCategories);

                        // view service
                        if (IsMainView)
                        {
                            // Only main mode ends with a button that includes the license plate in
                            // its text.
                            itemsToAdd.Add(new CarPartsButtonViewModel($"{AppResources.CarPartsFindView__Service_ShowFullService} {licensePlateNo}", _currentLorderenContext));
                        }
                    }
                }
            }

            // The list is replaced even when itemsToAdd is empty, which clears any rows from an
            // earlier refresh.
            Dispatcher.RunOnUiThread(() =>
            {
                Items.ClearAndAdd(itemsToAdd);
            });
        }

        private string FormatBrand(string brandName)
        {
            // A null or empty brand gives an empty string and never reaches the index check.
            if (string.IsNullOrEmpty(brandName))
            {
                return string.Empty;
            }

            // hack: should be done in Lorderen Service as api sometimes send brandname with (S) on the end. 
            if (brandName[brandName.Length - 1] != 's')
            {
                brandName += "s";
            }

            return brandName.Trim();
        }

        private async Task<ExtendedCarInfoModel> GetCarExtendedInfoAsync(string licensePlateNo, CancellationToken cancellationToken)
        {
            try
            {
                // Market and language come from Settings, not from the context.
                var response = await _lorderenService.GetExtendedCarInfoAsync(licensePlateNo, Settings.SelectedMarket, Settings.SelectedLanguageCode, cancellationToken).ConfigureAwait(false);

                return response;
            }
            catch (FlurlHttpException)
            {
                ShowWebServiceExceptionMessage();
                return null;
            }
        }

        private async Task<IEnumerable<CarPartsCategoryViewModel>> GetLorderenCategoriesAsync(LorderenContext lorderenContext, CancellationToken cancellationToken)
        {
            try
            {
                var categories = await _lorderenService.GetLorderenCategories(lorderenContext, Settings.SelectedMarket, Settings.SelectedLanguageCode, cancellationToken).ConfigureAwait(false);

                // A null result and an HTTP failure both end up as an empty list, so callers can
                // call Any() without a null check.
                return categories?.Select(x => new CarPartsCategoryViewModel(x)).ToList() ?? new List<CarPartsCategoryViewModel>();
            }
            catch (FlurlHttpException)
            {
                ShowWebServiceExceptionMessage();
                return new List<CarPartsCategoryViewModel>();
            }
        }

        private async Task<IEnumerable<CarPartsServiceCategoryViewModel>> GetServiceCategoriesAsync(LorderenContext lorderenContext, bool recommendedOnly, CancellationToken cancellationToken)
        {
            return new List<CarPartsServiceCategoryViewModel>();
        }
    }
}
