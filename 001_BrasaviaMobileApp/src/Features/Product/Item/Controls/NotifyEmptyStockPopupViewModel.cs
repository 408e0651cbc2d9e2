/*
 * Collects an email address for a back-in-stock notification about one article at one store and
 * submits it through the customer service. The email is prefilled from the stored customer when
 * the popup is entered. It is validated through EmailValidation once the popup is loaded, and
 * rewritten in place when the validator returns a different formatted form. The Send command does
 * nothing until WhenAppearingAnimationEnd sets IsLoaded. On success it accepts the popup and
 * broadcasts a NotifyEmptyStockMessage carrying the article id and a localized confirmation text.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Enums;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Messages;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Product.Messages;
using Flurl.Http;
using GalaSoft.MvvmLight;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class NotifyEmptyStockPopupViewModel : PopUpPageBaseViewModel
    {
        private readonly ICustomerService _customerService;
        private string _articleId;
        private string _articleName;
        private int _selectedStoreId;

        /// <summary>
        /// The article id, name and store id are fixed for the popup's lifetime; Send returns
        /// without calling the service if the id or name is null or empty.
        /// </summary>
        public NotifyEmptyStockPopupViewModel(ICustomerService customerService, string articleId, string articleName,
            int selectedStoreId)
        {
            _customerService = customerService;
            _articleId = articleId;
            _articleName = articleName;
            _selectedStoreId = selectedStoreId;
        }

        private CancellationTokenSource _cancellationTokenSource;

        private bool _formIsValidated;

        /// <summary>
        /// Stays false until Validate runs, which keeps EmailValidation at NotValidated so no error
        /// state appears before the user has typed or pressed Send.
        /// </summary>
        public bool FormIsValidated
        {
            get { return _formIsValidated; }
            set { Set(ref _formIsValidated, value); }
        }

        private string _email;

        public string Email
        {
            get { return _email; }
            set
            {
                // Returning on an unchanged value avoids a redundant property change and a
                // repeated validation pass.
                if (value == _email)
                {
                    return;
                }

                Set(ref _email, value);

                Validate();
            }
        }

        /// <summary>
        /// Computed on every read rather than stored: blank or rejected addresses are Invalid, and
        /// a valid address whose formatted form differs is written back to Email before Valid is
        /// returned, so reading this property can change Email and, through its setter, run
        /// Validate again.
        /// </summary>
        public ValidationState EmailValidation
        {
            get
            {
                if (!FormIsValidated)
                {
                    return ValidationState.NotValidated;
                }

                if (string.IsNullOrWhiteSpace(Email))
                {
                    return ValidationState.Invalid;
                }

                (bool isValid, string formattedEmail) = Email.ValidateEmail();

                if (!isValid)
                {
                    return ValidationState.Invalid;
                }

                if (Email != formattedEmail)
                {
                    Email = formattedEmail;
                }

                return ValidationState.Valid;
            }
        }

        /// <summary>
        /// Ignored until IsLoaded is true, so an Email assigned before loading, such as a prefill,
        /// does not mark the form as validated.
        /// </summary>
        protected void Validate()
        {
            if (!IsLoaded)
            {
                return;
            }

            FormIsValidated = true;
            // Raised explicitly because EmailValidation has no backing field; bound views must
            // re-read it to show the new state.
            RaisePropertyChanged(() => EmailValidation);
        }

        private TapCommand _send;

        /// <summary>
        /// Created once and cached; a press does nothing while the popup is not loaded or is busy,
        /// or when article data is missing.
        /// </summary>
        public TapCommand Send =>
            _send ?? (_send = new TapCommand(async () =>
            {
                if (!IsLoaded)
                {
                    return;
                }

                if (IsBusy)
                {
                    return;
                }

                if (string.IsNullOrEmpty(_articleId))
                {
                    return;
                }

                if (string.IsNullOrEmpty(_articleName))
                {
                    return;
                }

                // Forces validation when Send is pressed without the email having been edited, so
                // a prefilled or empty field is still checked; the next read then yields Valid or
                // Invalid.
                if (EmailValidation == ValidationState.NotValidated)
                {
                    Validate();
                }

                if (EmailValidation != ValidationState.Valid)
                {
                    return;
                }

                try
                {
                    // Sends the email as possibly rewritten by the EmailValidation read just
                    // above, together with the current language code.
                    await _customerService.NotifyEmptyStockAsync(Email, _articleId, _selectedStoreId,
                        Settings.SelectedLanguageCode, 1).ConfigureAwait(false);
                }
                catch (FlurlHttpException e)
                {
                    // After either error alert the popup stays open and no confirmation is sent.
                    await App.ShowWebServiceExceptionMessage();
                    return;
                }
                catch (Exception e)
                {
                    await App.ShowErrorAlertAsync(string.Empty, string.Empty);
                    return;
                }

                // Only reached when the service call threw no exception; Accept is skipped when
                // null, and the message is broadcast afterwards with this view model as sender.
                Accept?.Execute(null);

                // The confirmation text inserts the article name, upper-cased with the invariant
                // culture, into the localized format string.
                Messenger.Send(new NotifyEmptyStockMessage(_articleId,
                    string.Format(AppResources.NotifyEmptyStock_IsObservingArticle, _articleName.ToUpperInvariant()), this));
            }, false));

        protected override void WhenEnter()
        {
            Refresh?.Execute(null);
        }

        protected override void WhenAppearingAnimationEnd()
        {
            base.WhenAppearingAnimationEnd();

            // IsBusy and IsLoaded are set together on the UI thread once the appearing animation
            // ends; until then Validate and Send do nothing.
            Dispatcher.RunOnUiThread(() =>
            {
                IsBusy = false;
                IsLoaded = true;
            });
        }

        protected override async Task RefreshAsync(object parameter)
        {
            var customer = await Settings.GetCustomerAsync().ConfigureAwait(false);

            // No stored customer, or one without an email, leaves the field as it is.
            if (!string.IsNullOrWhiteSpace(customer?.Email))
            {
                // ConfigureAwait(false) above may resume off the UI thread, so the assignment is
                // marshalled back because the setter raises property changes and validates.
                Dispatcher.RunOnUiThread(() => { Email = customer.Email; });
            }
        }
    }
}
