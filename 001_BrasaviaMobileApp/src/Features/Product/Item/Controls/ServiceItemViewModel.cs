/*
 * Represents one selectable service in a product item's service list and formats its prices for
 * display. Each constructor fills the name and price texts through a Populate overload, then
 * records the service ID and selection state. One overload scales a ServiceModel's price by a
 * quantity, and the other takes a ServiceLineModel's own total. The add and remove commands flip
 * IsSelected and broadcast a ServiceItemChangedMessage with the article and service IDs, while
 * ReadMore opens a popup built from the stored ServiceModel. ServiceItemDataTemplateSelector reads
 * IsSelected to pick the row template.
 */
using System;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Service.Localization;
using GalaSoft.MvvmLight.Messaging;
using Rg.Plugins.Popup.Extensions;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class ServiceItemViewModel : ListItemMinimalBaseViewModel
    {
        #region Private variables

        /// <summary>
        /// Used only by ReadMore; it stays null when the item is built from a ServiceLineModel, so
        /// that popup then shows a null name and description.
        /// </summary>
        private ServiceModel _model;

        /// <summary>
        /// Forwarded in every ServiceItemChangedMessage; the ServiceLineModel constructor never
        /// sets it, so messages from such items carry a null article ID.
        /// </summary>
        private string _articleId;
        private bool _isInitialized;

        private string _serviceId;
        private string _name;
        private string _nameWithPrice;
        private string _intText;
        private string _decimalText;
        private string _totalIntText;
        private string _totalDecimalText;
        private bool _isSelected;

        private TapCommand _addServiceCommand;
        private TapCommand _removeServiceCommand;
        private TapCommand _readMore;

        #endregion Private variables

        #region Constructor

        /// <summary>
        /// Setting ServiceId through the property, rather than the field, also raises the change
        /// for AddServiceExtraInformationText.
        /// </summary>
        public ServiceItemViewModel(ServiceModel model, string articleId, int quantity, bool isSelected)
        {
            Populate(model, quantity);

            _model = model;
            _articleId = articleId;

            ServiceId = model?.ServiceId;

            IsSelected = isSelected;

            _isInitialized = true;
        }

        /// <summary>
        /// Service lines always start selected. The ID goes straight into the field, so no change
        /// notification is raised for ServiceId or AddServiceExtraInformationText here.
        /// </summary>
        public ServiceItemViewModel(ServiceLineModel model)
        {
            Populate(model);

            _serviceId = model?.ServiceId;

            IsSelected = true;

            _isInitialized = true;
        }

        #endregion Constructor

        #region Public props

        public string ServiceId
        {
            get => _serviceId;
            set
            {
                if (value == _serviceId)
                {
                    return;
                }

                Set(ref _serviceId, value);

                // If Service ID is changed - update these items as well:
                RaisePropertyChanged(() => AddServiceExtraInformationText);
            }
        }

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        public string NameWithPrice
        {
            get { return _nameWithPrice; }
            set { Set(ref _nameWithPrice, value); }
        }

        public string IntText
        {
            get => _intText;
            set => Set(ref _intText, value);
        }

        public string DecimalText
        {
            get { return _decimalText; }
            set { Set(ref _decimalText, value); }
        }

        public string TotalIntText
        {
            get => _totalIntText;
            set => Set(ref _totalIntText, value);
        }

        public string TotalDecimalText
        {
            get => _totalDecimalText;
            set => Set(ref _totalDecimalText, value);
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { Set(ref _isSelected, value); }
        }

        /// <summary>
        /// The two listed IDs get the Bike variant of the delivery-time note, and any other ID,
        /// including null, gets the general note. The text is recomputed on each read, so bindings
        /// depend on the ServiceId setter to learn of changes.
        /// </summary>
        public string AddServiceExtraInformationText
            => ServiceId == "990000001" ||
           ServiceId == "990000002"
                ? AppResources.Checkout_NoteThatServicesAffectsDeliveryTimeBike
                : AppResources.Checkout_NoteThatServicesAffectsDeliveryTime;

        #endregion Public props

        #region Commands

        /// <summary>
        /// Created on first access and then cached. It does nothing when already selected, so
        /// repeated taps send no duplicate message. IsSelected is set before the message goes out,
        /// so receivers see the new state.
        /// </summary>
        public TapCommand AddServiceCommand
            => _addServiceCommand = _addServiceCommand ?? new TapCommand(() =>
            {
                if (IsSelected)
                {
                    return;
                }

                IsSelected = true;

                var message = new ServiceItemChangedMessage(_articleId, _serviceId, true, this);
                Messenger.Default.Send(message);

            }, false);

        /// <summary>
        /// Mirrors AddServiceCommand: ignored when already unselected, otherwise it clears
        /// IsSelected and broadcasts a deselection for the same article and service.
        /// </summary>
        public TapCommand RemoveServiceCommand
            => _removeServiceCommand = _removeServiceCommand ?? new TapCommand(() =>
            {
                if (!IsSelected)
                {
                    return;
                }

                IsSelected = false;

                var message = new ServiceItemChangedMessage(_articleId, _serviceId, false, this);
                Messenger.Default.Send(message);

            }, false);

        /// <summary>
        /// Each tap pushes a new popup whose view model copies the name and description from _model
        /// at that moment.
        /// </summary>
        public TapCommand ReadMore
            => _readMore = _readMore ?? new TapCommand(async () =>
            {
                var popUp = new ServiceInformationPopup
                {
                    BindingContext = new ServiceInformationPopupViewModel(_model)
                };

                await App.AppShell.PopUp.PushAsync(popUp, true).ConfigureAwait(false);
            }, false);

        #endregion Commands

        #region Private methods

        /// <summary>
        /// Totals come from price times quantity and the unit texts from the price alone. For
        /// example, Price 25 with quantity 3 sends 75 to GetPrices for the totals and 25 for the
        /// unit texts. An empty integer part stops the method before Name and IsLoaded are set, so
        /// the item stays unloaded.
        /// </summary>
        private void Populate(ServiceModel model, int quantity)
        {
            if (model == null)
            {
                return;
            }

            // Get currency code:
            var code = MarketLanguageService.GetShortCurrencyCodeForMarket(Settings.SelectedMarket);

            // Price multiplied with quantity
            var (intText, decimalText) = PriceHelper.GetPrices(model.Price * quantity);
            if (string.IsNullOrEmpty(intText))
            {
                // If the whole number text gives us nothing - break here!
                return;
            }

            // The currency code is appended to the integer text only when there is no decimal
            // part; otherwise neither field gets it.
            if (!string.IsNullOrEmpty(decimalText))
            {
                // Set whole number:
                TotalIntText = intText;

                // Set decimal:
                TotalDecimalText = decimalText;
            }
            else
            {
                TotalIntText = intText + code;
                TotalDecimalText = string.Empty;
            }

            (intText, decimalText) = PriceHelper.GetPrices(model.Price);
            if (string.IsNullOrEmpty(intText))
            {
                // If the whole number text gives us nothing - break here!
                return;
            }

            if (!string.IsNullOrEmpty(decimalText))
            {
                // Set whole number:
                IntText = intText;

                // Set decimal:
                DecimalText = decimalText;
            }
            else
            {
                IntText = intText + code;
                DecimalText = string.Empty;
            }

            Name = model.Name;

            // Uses the local intText, which never holds the code, so the code appears once at the
            // end. For example, "99" and "50" give the name, the price label, then 99,50 followed
            // by the code; an empty decimal drops the comma part.
            NameWithPrice = $"{Name}, {AppResources.Common_ItemPrice} {intText}{(!string.IsNullOrEmpty(decimalText) ? $",{decimalText}" : string.Empty)}{code}";

            IsLoaded = true;
        }

        /// <summary>
        /// Same steps as the other overload, except that the totals come from the line's TotalPrice
        /// with no quantity multiplication; the unit texts still come from Price.
        /// </summary>
        private void Populate(ServiceLineModel model)
        {
            if (model == null)
            {
                return;
            }

            // Get currency code:
            var code = MarketLanguageService.GetShortCurrencyCodeForMarket(Settings.SelectedMarket);

            // Total price of the service line
            var (intText, decimalText) = PriceHelper.GetPrices(model.TotalPrice);
            if (string.IsNullOrEmpty(intText))
            {
                // If the whole number text gives us nothing - break here!
                return;
            }

            if (!string.IsNullOrEmpty(decimalText))
            {
                // Set whole number:
                TotalIntText = intText;

                // Set decimal:
                TotalDecimalText = decimalText;
            }
            else
            {
                TotalIntText = intText + code;
                TotalDecimalText = string.Empty;
            }

            (intText, decimalText) = PriceHelper.GetPrices(model.Price);
            if (string.IsNullOrEmpty(intText))
            {
                // If the whole number text gives us nothing - break here!
                return;
            }

            if (!string.IsNullOrEmpty(decimalText))
            {
                // Set whole number:
                IntText = intText;

                // Set decimal:
                DecimalText = decimalText;
            }
            else
            {
                IntText = intText + code;
                DecimalText = string.Empty;
            }

            Name = model.Name;

            NameWithPrice = $"{Name}, {AppResources.Common_ItemPrice} {intText}{(!string.IsNullOrEmpty(decimalText) ? $",{decimalText}" : string.Empty)}{code}";

            IsLoaded = true;
        }

        #endregion Private methods
    }
}
