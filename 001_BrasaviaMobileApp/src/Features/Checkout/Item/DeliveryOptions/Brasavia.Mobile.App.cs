/*
 * Holds the state behind a pickup-store selector in checkout, plus a template selector that picks
 * a layout per delivery option. The view model exposes the chosen store's id and name,
 * delivery-time texts and a warning. Its command opens a store popup, waits for the result and
 * sends a store selection request message instead of updating its own fields. The template
 * selector switches on the delivery option identifier and returns null for any other item.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Messages;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Checkout.Item.DeliveryOptions;
using Brasavia.Mobile.App.Features.Checkout.Messages;
using Brasavia.Mobile.App.Features.Store;
using Brasavia.Mobile.App.Features.Store.Popup;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Checkout.Item.DeliveryOptions
{
    public class DeliveryGroupStoreSelectorViewModel : MinimalBaseViewModel
    {
        /// <summary>
        /// Backing fields for the bindable properties; each setter goes through Set so that
        /// bindings are notified of changes.
        /// </summary>
        private int _selectedStoreId;
        private string _selectedStoreName;
        private string _friendlyExpectedDeliveryDateTime;
        private string _overrideFriendlyExpectedDeliveryDateTime;
        private string _warningText;
        private TapCommand _selectStore;

        /// <summary>
        /// Markets 2 and 4 replace the expected delivery time with a we-will-contact-you text;
        /// every other market leaves the override null.
        /// </summary>
        public DeliveryGroupStoreSelectorViewModel()
        {
            switch (Settings.SelectedMarket)
            {
                case 1:
                    break;
                case 2:
                    this.OverrideFriendlyExpectedDeliveryDateTime = AppResources.Checkout_WeWillContactYouWhenTheOrderIsReady;
                    break;
                case 3:
                    break;
                case 4:
                    this.OverrideFriendlyExpectedDeliveryDateTime = AppResources.Checkout_WeWillContactYouWhenTheOrderIsReady;
                    break;
            }
        }

        public int SelectedStoreId
        {
            get => _selectedStoreId;
            set => Set(ref _selectedStoreId, value);
        }

        public string SelectedStoreName
        {
            get => _selectedStoreName;
            set
            {
                // The early return skips the extra notification for SelectedBrasaviaStoreName when
                // the name is unchanged.
                if (_selectedStoreName == value)
                    return;

                Set(ref _selectedStoreName, value);
                // SelectedBrasaviaStoreName has no backing field, so bindings to it only refresh
                // through this explicit notification.
                RaisePropertyChanged(() => SelectedBrasaviaStoreName);
            }
        }

        /// <summary>
        /// Read-only and derived from SelectedStoreName; for example, "North" gives "Brasavia
        /// North".
        /// </summary>
        public string SelectedBrasaviaStoreName
        {
            get
            {
                // Null or empty passes through unchanged, so no lone "Brasavia " prefix is shown
                // before a store is chosen.
                if (string.IsNullOrEmpty(this.SelectedStoreName))
                {
                    return this.SelectedStoreName;
                }

                return "Brasavia " + SelectedStoreName;
            }
        }

        public string FriendlyExpectedDeliveryDateTime
        {
            get => _friendlyExpectedDeliveryDateTime;
            set => Set(ref _friendlyExpectedDeliveryDateTime, value);
        }

        public string OverrideFriendlyExpectedDeliveryDateTime
        {
            get => _overrideFriendlyExpectedDeliveryDateTime;
            set => Set(ref _overrideFriendlyExpectedDeliveryDateTime, value);
        }

        public string WarningText
        {
            get => _warningText;
            set => Set(ref _warningText, value);
        }

        /// <summary>
        /// Created once on first access and reused, so bindings always see the same command
        /// instance.
        /// </summary>
        public TapCommand SelectStore
            => _selectStore ?? (_selectStore = new TapCommand(async () =>
            {
                var selectStorePopup = new SelectStorePopupV2ViewModel(ViewModelLocator.StoreService, false, false, true);
                var selectStorePage = new SelectStorePopupV2
                {
                    BindingContext = selectStorePopup,
                };

                await App.AppShell.PopUp.PushAsync(selectStorePage);
                // Execution pauses here until the popup's completion task finishes.
                var storeObject = await selectStorePopup.Completion.Task;
                // A bool result ends the command without any change.
                if (storeObject is bool)
                    return;

                // Results that are neither bool nor StoreViewModel are ignored as well.
                if (storeObject is StoreViewModel storeViewModel)
                {
                    // User backed out without choosing a store
                    if (storeViewModel?.Model == null)
                        return;

                    // Since this is just a pickup option selector we dont do business
                    if (SelectedStoreId == storeViewModel.Model.Id)
                        return;

                    // SelectedStoreId and SelectedStoreName are not changed here. The message
                    // carries the new id and name plus this view model, so they change only if a
                    // recipient sets them.
                    Messenger.Send(new StoreSelectionRequestMessage(storeViewModel.Model.Id, storeViewModel.Model.Name, this));
                }
            }));
    }
}

namespace Brasavia.Mobile.App.Features.Checkout.Item.DeliveryOptions
{
    public class DeliveryOptionDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Both templates are plain settable properties, so if one is unset, the matching option
        /// resolves to null.
        /// </summary>
        public DataTemplate BrasaviaStoreDeliveryOptionDataTemplate { get; set; }
        public DataTemplate BrasaviaDriveInDeliveryOptionDataTemplate { get; set; }

        /// <summary>
        /// Items that are not DeliveryOptionViewModel, and identifiers other than store and
        /// drive-in, get a null template.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (!(item is DeliveryOptionViewModel deliveryOption))
                return null;

            switch (deliveryOption.Identifier)
            {
                case DeliveryOptionHelper.DeliveryOptionIdentifiers.BrasaviaStore:
                    return BrasaviaStoreDeliveryOptionDataTemplate;
                case DeliveryOptionHelper.DeliveryOptionIdentifiers.BrasaviaDriveIn:
                    return BrasaviaDriveInDeliveryOptionDataTemplate;
                default:
                    return null;
            }
        }
    }
}
