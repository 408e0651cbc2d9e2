/*
 * Fills the payment section of an order view from a PaymentModel. RefreshAsync builds the key
 * "Order_" plus the first payment part's method, asks the localizer for it and falls back to the
 * raw method name when no translation exists. The chosen text is assigned on the UI thread.
 */
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common.Service.Localization;
using System.Linq;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Sections
{
    public class PaymentInformationSectionViewModel : OrderSectionBase
    {
        #region Fields

        private string _paymentMethod;
        private string _paymentMethodCardNumber;

        #endregion Fields

        #region Constructors

        public PaymentInformationSectionViewModel()
        {
            Title = AppResources.Common_Payment;
        }

        #endregion Constructors

        #region Public Properties

        public string PaymentMethod
        {
            get => _paymentMethod;
            set => Set(ref _paymentMethod, value);
        }

        public string PaymentMethodCardNumber
        {
            get => _paymentMethodCardNumber;
            set => Set(ref _paymentMethodCardNumber, value);
        }

        #endregion Public Properties

        #region Protected Method

        protected override Task RefreshAsync(object parameter)
        {
            // Any other parameter, including null, leaves the properties unchanged.
            if (!(parameter is PaymentModel payment)) return Task.CompletedTask;

            var paymentMethod = Localizer.GetString($"Order_{payment.PaymentParts?.FirstOrDefault()?.PaymentMethod}");

            // An unchanged key means no translation, so "Card" without an "Order_Card" entry shows
            // "Card"; with no payment parts the key is "Order_" and the fallback is null.
            if (paymentMethod == $"Order_{payment.PaymentParts?.FirstOrDefault()?.PaymentMethod}")
            {
                paymentMethod = payment.PaymentParts?.FirstOrDefault()?.PaymentMethod;
            };

            Dispatcher.RunOnUiThread(() =>
            {
                PaymentMethod = paymentMethod;
            });

            return Task.CompletedTask;
        }

        #endregion Protected Method

        #region Protected Method

        /// <summary>
        /// Changing language does not re-localize PaymentMethod, which keeps the text from the last
        /// refresh.
        /// </summary>
        protected override void InternalOnLanguageChanged()
        {
        }

        #endregion Protected Method
    }
}
