/*
 * Backs the profile editing page. Entering the page runs the Refresh command, and RefreshAsync
 * loads the customer, payment cards and store list from the services, then copies them into
 * bindable properties on the UI thread. Picking a store after loading saves it in the background
 * as the customer's default. While the page is shown it listens for card-removal messages, and
 * leaving removes that listener. Deleting the account asks for confirmation, removes the customer
 * and logs out, then pops to the root page and broadcasts a deletion message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Thread;
using Brasavia.Mobile.App.Features.Profile.Controls.PaymentsDetails;
using Brasavia.Mobile.App.Features.Profile.Controls.PaymentsDetails.Messages;
using Brasavia.Mobile.App.Features.Profile.Messages;
using Flurl.Http;
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Profile.Pages.EditProfile
{
    public class EditProfileViewModel : CustomerBaseViewModel
    {
        #region Fields

        readonly IStoreService _storeService;
        readonly ICustomerService _customerService;

        string _email;
        string _firstName;
        string _lastName;
        string _zipCode;
        string _phone;
        TapCommand _deleteCustomer;
        StoreModel _selectedStore;

        #endregion

        #region Properties

        public PaymentCardViewModel PaymentDetails { get; }
        public ObservableRangeCollection<PaymentCardControlViewModel> Cards { get; }
        public ObservableRangeCollection<StoreModel> Stores { get; set; } = new ObservableRangeCollection<StoreModel>();

        #endregion

        /// <summary>
        /// The same customer service instance goes to the base class, to the local field and to the
        /// PaymentDetails view model, so all three work against one service.
        /// </summary>
        public EditProfileViewModel(ICustomerService customerService, IStoreService storeService) : base(customerService)
        {
            _storeService = storeService;
            _customerService = customerService;

            Title = AppResources.ProfileView_MyBrasavia_MyInfo;

            PaymentDetails = new PaymentCardViewModel(customerService);
            Cards = new ObservableRangeCollection<PaymentCardControlViewModel>();
        }

        #region UI Data Bindings

        public string Email
        {
            get => _email;
            set => Set(ref _email, value);
        }

        /// <summary>
        /// Computed with no backing field, so both name setters raise its change notification by
        /// hand; a null first name yields a leading space, e.g. " Smith".
        /// </summary>
        public string FirstAndLastName => FirstName + " " + LastName;

        public string FirstName
        {
            get => _firstName;
            set
            {
                // Returning early on an equal value skips both Set and the extra FirstAndLastName
                // notification.
                if (value == FirstName)
                {
                    return;
                }

                Set(ref _firstName, value);
                RaisePropertyChanged(() => FirstAndLastName);
            }
        }

        public string LastName
        {
            get => _lastName;
            set
            {
                if (value == LastName)
                {
                    return;
                }

                Set(ref _lastName, value);
                RaisePropertyChanged(() => FirstAndLastName);
            }
        }

        public string ZipCode
        {
            get => _zipCode;
            set => Set(ref _zipCode, value);
        }

        public string Phone
        {
            get => _phone;
            set => Set(ref _phone, value);
        }

        public TapCommand DeleteCustomer
        {
            get
            {
                // Built once on first access and cached, so bindings share one command instance.
                return _deleteCustomer ?? (_deleteCustomer = new TapCommand(async () =>
                {
                    try
                    {
                        if (!IsConnected(true))
                        {
                            return;
                        }

                        var result = await Xamarin.Forms.Application.Current.MainPage.DisplayCustomActionSheet(AppResources.EditProfileView_DeleteQuestion, AppResources.Alert_Cancel, AppResources.Common_Remove);
                        // Any answer other than the remove button, including cancel or dismissing
                        // the sheet, leaves the account untouched.
                        if (result != AppResources.Common_Remove)
                        {
                            return;
                        }

                        // After ConfigureAwait(false) the code can continue off the UI thread, so
                        // IsBusy and navigation changes go through the dispatcher.
                        Dispatcher.RunOnUiThread(() =>
                        {
                            IsBusy = true;
                        });

                        // Removal runs before logout; if removal throws FlurlHttpException, logout
                        // is skipped and the catch clears IsBusy and shows the service error.
                        await _customerService.RemoveBrasaviaCustomerAsync(CancellationToken.None).ConfigureAwait(false);
                        await _customerService.LogOutAsync().ConfigureAwait(false);

                        // Analytics
                        Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                        {
                            { AnalyticsParameter.ItemId, "delete_account" },
                            { AnalyticsParameter.ContentType, "profile" }
                        });

                        // Pops to the root first, then sends the deletion message, and clears the
                        // busy flag last.
                        Dispatcher.RunOnUiThread(async () =>
                        {
                            await App.AppShell.Navigation.PopToRootAsync(true);

                            Messenger.Default.Send(new BrasaviaCustomerDeletedMessage(this));

                            IsBusy = false;
                        });
                    }
                    catch (FlurlHttpException)
                    {
                        Dispatcher.RunOnUiThread(() =>
                        {
                            IsBusy = false;
                        });
                        ShowWebServiceExceptionMessage();
                    }
                }));
            }
        }

        public StoreModel SelectedStore
        {
            get => _selectedStore;
            set
            {
                Set(ref _selectedStore, value);

                // Saving happens only when IsLoaded is true; while it is false, an assignment only
                // updates the binding.
                if (IsLoaded)
                {
                    SaveSelectedStoreSilent(value);
                }
            }
        }

        #endregion

        protected override void WhenEnter()
        {
            // The card-removal registration is undone in WhenLeave, so messages are only handled
            // while the page is shown.
            Refresh.Execute(null);

            Messenger.Default.Register<StoreBoxCardRemoveMessage>(this, HandleCardRemoveMessage);
        }

        protected override async Task RefreshAsync(object parameter)
        {
            var customer = await GetCustomerAsync().ConfigureAwait(false);
            // With no customer available nothing is loaded and the fields keep their previous
            // values.
            if (customer == null)
            {
                return;
            }

            IEnumerable<PaymentCardControlViewModel> cardViewModels = null;
            List<StoreModel> storeList = null;
            try
            {
                var updatedCustomer = await _customerService.GetBrasaviaCustomerByUsernameAsync(CancellationToken.None).ConfigureAwait(false);
                // Settings are rewritten only when the server returns a record that differs from
                // the local one.
                if (updatedCustomer != null && !customer.Equals(updatedCustomer))
                {
                    await Settings.SetCustomerAsync(updatedCustomer).ConfigureAwait(false);
                    customer = updatedCustomer;
                }

                // All three loads share one try block, so any failure returns before the UI is
                // touched and leaves earlier values in place.
                cardViewModels = await PaymentDetails.RefreshAsync().ConfigureAwait(false);
                var stores = await _storeService.GetStoresAsync(Settings.SelectedMarket, Settings.SelectedLanguageCode, CancellationToken.None).ConfigureAwait(false);
                storeList = stores.ToList();
            }
            catch (FlurlHttpException)
            {
                ShowWebServiceExceptionMessage();
                return;
            }
            catch (Exception exception)
            {
                Logger.TrackError(exception);
                return;
            }

            Dispatcher.RunOnUiThread(() =>
            {
                FirstName = customer.FirstName;
                LastName = customer.LastName;
                Email = customer.Email;
                ZipCode = customer.ZipCode;
                Phone = customer.PhoneNumber;

                // Stores is filled before SelectedStore is set so the chosen item is already in
                // the bound list; FirstOrDefault yields null when the default store id is not
                // among the stores.
                Stores.ClearAndAdd(storeList);
                // Setting SelectedStore here can reach SaveSelectedStoreSilent, which saves
                // nothing when the store's id already matches the customer's default.
                SelectedStore = storeList.FirstOrDefault(s => s.Id == customer.DefaultStoreId);
                Cards.ClearAndAdd(cardViewModels);
            });
        }

        protected override void WhenLeave()
        {
            Messenger.Default.Unregister<StoreBoxCardRemoveMessage>(this);
        }

        #region Actions

        public void HandleCardRemoveMessage(StoreBoxCardRemoveMessage message)
        {
            // Both a null card and a card with an empty id are logged and ignored.
            var cardId = message.Card?.CardId;
            if (string.IsNullOrEmpty(cardId))
            {
                Logger.TrackError(new Exception("Remove card: Card has no card id"));
                return;
            }

            var card = Cards.FirstOrDefault(y => y.CardId == cardId);
            if (card == null)
            {
                Logger.TrackError(new Exception($"Remove card: Card {cardId} couldn't be found in list"));
                return;
            }

            // The card leaves Cards only after RemoveCardAsync completes; if that call throws, the
            // card stays in the list.
            Task.Run(async () =>
            {
                await PaymentDetails.RemoveCardAsync(cardId).ConfigureAwait(false);
                // Cards is bound to the UI, so the removal is marshalled back to the UI thread.
                Dispatcher.RunOnUiThread(() => Cards.Remove(card));
            });
        }

        void SaveSelectedStoreSilent(StoreModel store)
        {
            Task.Run(async () =>
            {
                if (store == null)
                {
                    return;
                }

                // This holds the id of the newly chosen store; if the customer's default is
                // already that id, no save is made.
                var oldStoreId = store.Id;

                var customer = await GetCustomerAsync().ConfigureAwait(false);
                if (customer == null || customer.DefaultStoreId == oldStoreId)
                {
                    return;
                }

                // This reads the SelectedStore property when it runs rather than the captured
                // store argument, so a selection made in the meantime is the one written.
                customer.DefaultStoreId = SelectedStore.Id;

                await SaveProfileAsync(customer).ConfigureAwait(false);
            });
        }

        #endregion
    }
}
