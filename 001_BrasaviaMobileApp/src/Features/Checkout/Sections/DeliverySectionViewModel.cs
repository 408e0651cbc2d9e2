/*
 * Runs the delivery step of checkout. It fetches delivery options from the checkout service for
 * the selected store, order lines and sum, and turns the usable groups into group view models. It
 * also tracks the chosen store, group and option, and two optional modules: other pickup person
 * and other information. SetOrderLines and SetSum should be called before a refresh, because
 * RefreshDeliveryOptionsAsync passes those fields straight to the service. The fetch may resume
 * off the UI thread, so changes to bound state are posted through Dispatcher.RunOnUiThread, and a
 * RefreshedDeliveryMessage is sent when groups remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Messages;
using Brasavia.Mobile.App.Features.Checkout.Item;
using Brasavia.Mobile.App.Features.Checkout.Item.DeliveryOptions;
using Brasavia.Mobile.App.Features.Checkout.Messages;
using Brasavia.Mobile.App.Features.Product.Item.Controls;

namespace Brasavia.Mobile.App.Features.Checkout.Sections
{
    public class DeliverySectionViewModel : CheckoutSectionBase
    {
        private readonly ICheckoutService _checkoutService;

        private List<OrderLineModel> _orderLines;
        private decimal? _sum;
        private bool _requiresZipCode;
        private string _zipCode;
        private bool _zipCodeIsValid;

        private (int Id, string Name) _selectedStore;
        private DeliveryGroupViewModel _selectedDeliveryGroup;
        private DeliveryOptionViewModel _selectedDeliveryOption;
        private IEnumerable<string> _modules;
        private bool _isBusyUpdatingDeliveryMethods;
        private TapCommand _updateDeliveryMethods;
        private TapCommand _editZipCode;

        public DeliverySectionViewModel(ICheckoutService checkoutService)
        {
            _checkoutService = checkoutService;

            // Starts from the store saved in Settings, so a refresh before any SetSelectedStore
            // call asks for that store's options.
            SelectedStore = (Settings.SelectedStoreId, Settings.SelectedStore.Name);

            DeliveryGroups = new ObservableRangeCollection<DeliveryGroupViewModel>();
            OtherPickupPerson = new OtherPickupPersonViewModel();
            OtherInformation = new OtherInformationViewModel();
        }

        public ObservableRangeCollection<DeliveryGroupViewModel> DeliveryGroups { get; }

        public bool RequiresZipCode
        {
            get => _requiresZipCode;
            set => Set(ref _requiresZipCode, value);
        }

        public string ZipCode
        {
            get => _zipCode;
            set => Set(ref _zipCode, value);
        }

        public bool ZipCodeIsValid
        {
            get => _zipCodeIsValid;
            set => Set(ref _zipCodeIsValid, value);
        }

        public bool HasDeliveryGroups => DeliveryGroups != null && DeliveryGroups.Any();

        public (int Id, string Name) SelectedStore
        {
            get => _selectedStore;
            set => Set(ref _selectedStore, value);
        }

        public DeliveryGroupViewModel SelectedDeliveryGroup
        {
            get => _selectedDeliveryGroup;
            set => Set(ref _selectedDeliveryGroup, value);
        }

        public DeliveryOptionViewModel SelectedDeliveryOption
        {
            get => _selectedDeliveryOption;
            set => Set(ref _selectedDeliveryOption, value);
        }

        public OtherPickupPersonViewModel OtherPickupPerson { get; }

        public OtherInformationViewModel OtherInformation { get; }

        public IEnumerable<string> Modules
        {
            get => _modules;
            set
            {
                // The same-reference check returns early, so assigning the same sequence again
                // raises no change and leaves the IsLoaded flags untouched.
                if (value == _modules)
                    return;

                Set(ref _modules, value);

                // A null Modules unloads both modules; this happens at the start of each refresh
                // that returns options. Otherwise each flag is set only when its name is present.
                // For example, a list holding just "MODULE_OTHER_INFORMATION" loads
                // OtherInformation and unloads OtherPickupPerson.
                OtherPickupPerson.IsLoaded = (value != null && value.Contains("MODULE_OTHER_PICKUP_PERSON"));
                OtherInformation.IsLoaded = (value != null && value.Contains("MODULE_OTHER_INFORMATION"));
            }
        }

        public bool IsBusyUpdatingDeliveryMethods
        {
            get => _isBusyUpdatingDeliveryMethods;
            set => Set(ref _isBusyUpdatingDeliveryMethods, value);
        }

        public TapCommand UpdateDeliveryMethods => _updateDeliveryMethods ??= new TapCommand(async () => 
        {
        }, false);

        public TapCommand EditZipCode => _editZipCode ??= new TapCommand(async () => 
        {
            // The command only clears the validity flag; it leaves ZipCode as it is and fetches no
            // options.
            ZipCodeIsValid = false;
        }, false);

        /// <summary>
        /// The list is kept by reference and passed unchanged to the next delivery-options request.
        /// </summary>
        public void SetOrderLines(List<OrderLineModel> orderLines) => _orderLines =  orderLines;

        public void SetSum(decimal? sum) => _sum = sum;

        public void SetSelectedStore(int storeId, string storeName)
        {
            // The selection and the groups' store selectors are updated on the UI thread. Existing
            // groups are changed in place, and no new options are fetched.
            Dispatcher.RunOnUiThread(() =>
            {
                SelectedStore = (storeId, storeName);

                // Update all delivery groups with store selector to show selected store
                foreach (var deliveryGroup in DeliveryGroups)
                    DeliveryGroupHelper.UpdateStoreSelector(deliveryGroup, storeId, storeName);
            });
        }

        public bool HasAnyAvailableOptions()
        {
            // True only when some enabled group has at least one option that is not blocked. A
            // null collection or null option list counts as none, since the "== true" comparisons
            // turn null into false.
            return DeliveryGroups?.Any(g => g.IsEnabled && g.DeliveryOptions?.Any(o => !o.IsBlocked) == true) == true;
        }

        /// <summary>
        /// Checks only loaded modules, pickup person first, and returns false at the first failure.
        /// With neither module loaded, the result is true.
        /// </summary>
        public bool Validate()
        {
            if (OtherPickupPerson.IsLoaded && !OtherPickupPerson.Validate())
                return false;

            if (OtherInformation.IsLoaded && !OtherInformation.Validate())
                return false;

            return true;
        }

        /// <summary>
        /// Looks up the "MODULE_OTHER_PICKUP_PERSON" entry in the selected option's model. Its Data
        /// receives the pickup-person data when that choice is on, or null when it is off. Nothing
        /// is written if the module is not loaded, no option is selected, or the option lacks that
        /// entry.
        /// </summary>
        public void SetDeliverySpecificModuleData()
        {
            if (OtherPickupPerson.IsLoaded)
            {
                if (OtherPickupPerson.UseOtherPickupPerson)
                {
                    var module = SelectedDeliveryOption?.Model?.DeliverySpecificModules?.FirstOrDefault(x => x.Module == "MODULE_OTHER_PICKUP_PERSON");
                    if (module != null)
                        module.Data = OtherPickupPerson?.GetModuleData();
                }
                else
                {
                    var module = SelectedDeliveryOption?.Model?.DeliverySpecificModules?.FirstOrDefault(x => x.Module == "MODULE_OTHER_PICKUP_PERSON");
                    if (module != null)
                        module.Data = null;
                }
            }
        }

        protected override void InternalOnLanguageChanged()
        {
        }

        protected override async Task RefreshAsync(object parameter)
        {
            // Expects a ParameterWithCancellationToken wrapping the checkout article items; any
            // other parameter ends the refresh without doing anything.
            if (!(parameter is ParameterWithCancellationToken wrapper))
                return;

            if (!(wrapper.Parameter is ObservableRangeCollection<CheckoutArticleItemViewModel> items))
                return;

            var cancellationToken = wrapper.CancellationToken;

            // While a zip code is required, this path fetches no options.
            if (RequiresZipCode == false)
                await RefreshDeliveryOptionsAsync(items, cancellationToken).ConfigureAwait(false);
        }

        private async Task RefreshDeliveryOptionsAsync(ObservableRangeCollection<CheckoutArticleItemViewModel> items, CancellationToken cancellationToken)
        {
            // Sends the current store id together with the order lines and sum set earlier.
            // Because of ConfigureAwait(false), the code after this call may run on a worker
            // thread.
            var deliveryOptions = await _checkoutService.GetDeliveryOptionsAsync(Settings.SelectedMarket, Settings.SelectedLanguageCode, null, SelectedStore.Id, _orderLines, _sum, cancellationToken).ConfigureAwait(false);

            Dispatcher.RunOnUiThread(() =>
            {
                // Shows delivery options
                if (deliveryOptions != null)
                {
                    // The chosen option and its modules belong to the groups being replaced
                    // (another store's, after a store change), so they go with them.
                    SelectedDeliveryOption = null;
                    Modules = null;

                    // Disabled groups and groups without options are dropped. Every group gets the
                    // same flag, which is true if any item needs assembly by personnel or has
                    // services. For example, one item with a single service sets it for all
                    // groups.
                    DeliveryGroups.ClearAndAdd(
                        deliveryOptions.DeliveryGroups
                                .Where(x => x.IsEnabled && x.DeliveryOptions != null && x.DeliveryOptions.Any())
                                .Select(x => new DeliveryGroupViewModel(x, items.Any(a => a.IsAssemblyRequiredByPersonnel || a.Services.Any()))));

                    foreach (var deliveryGroup in DeliveryGroups)
                    {
                        // Update all delivery groups with store selector to show selected store
                        DeliveryGroupHelper.UpdateStoreSelector(deliveryGroup, SelectedStore.Id, SelectedStore.Name);

                        // Restore eventual selected delivery group (and select it), or 
                        // if there only is one delivery group, always select this group
                        if (SelectedDeliveryGroup?.Identifier == deliveryGroup.Identifier || DeliveryGroups.Count == 1)
                            deliveryGroup.Select?.Execute(null);
                    }
                }

                // HasDeliveryGroups is computed, so its change is raised by hand. This also runs
                // when the service returned null, in which case the previous groups stay in place.
                RaisePropertyChanged(() => HasDeliveryGroups);

                // Broadcast that the options has been refreshed
                if (HasDeliveryGroups)
                    Messenger.Send(new RefreshedDeliveryMessage(this));
            });
        }
    }
}
