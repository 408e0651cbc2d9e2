/*
 * Backs a single-field profile edit page whose visible section (name, email, phone or postal code)
 * is picked by the "formtype" navigation query value. On entry it sets the title, refreshes the
 * Show flags and reloads the customer, and RefreshAsync copies all five customer fields into the
 * base class properties. Save validates, fetches the customer again, writes all five properties
 * back onto it, saves it and pops the page. IsBusy is set and cleared through the UI thread
 * dispatcher around the save.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Enums;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Flurl.Http;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages.EditProfile
{
    /// <summary>
    /// Shell navigation fills FormType from the "formtype" query parameter, and WhenEnter reads it
    /// to choose the title and the Show flags.
    /// </summary>
    [QueryProperty("FormType", "formtype")]
    public class EditProfileFormViewModel : EditProfileFormViewModelBase
    {
        #region Fields

        private string _formType;
        private TapCommand _save;

        #endregion

        #region Constructor

        public EditProfileFormViewModel(ICustomerService customerService) : base(customerService)
        {
        }

        #endregion

        #region Properties

        public string FormType
        {
            get => _formType;
            set => Set(ref _formType, value);
        }

        #region Show

        /// <summary>
        /// This page adds no checks of its own, so IsValid rests only on the field validations in
        /// the base class.
        /// </summary>
        public override bool PageSpecificIsInvalid => false;

        /// <summary>
        /// Each Show flag is true only when FormType equals its navigation constant, so a null or
        /// unrecognised FormType leaves all four false and the title empty.
        /// </summary>
        public override bool ShowName => FormType == NavigationHelper.EditProfileFormTypeNameParameter;

        public override bool ShowEmail => FormType == NavigationHelper.EditProfileFormTypeEmailParameter;

        public override bool ShowPhone => FormType == NavigationHelper.EditProfileFormTypePhoneParameter;

        public override bool ShowZipCode => FormType == NavigationHelper.EditProfileFormTypeZipCodeParameter;

        #endregion

        #region Command

        /// <summary>
        /// Created once on first read. The order is connectivity, validation, the busy guard,
        /// fetch, copy, save and navigate back, and any early return skips the save.
        /// </summary>
        public TapCommand Save => _save ?? (_save = new TapCommand(async () =>
                                  {
                                      if (!IsConnected(true))
                                          return;

                                      try
                                      {
                                          // Validate must run first because it sets
                                          // FormIsValidated, and IsValid is false until that flag
                                          // is set. Before IsLoaded, Validate does nothing, so
                                          // Save returns here.
                                          Validate();

                                          if (!IsValid)
                                              return;

                                          if (IsBusy)
                                              return;

                                          Dispatcher.RunOnUiThread(() => IsBusy = true);

                                          // A fresh customer is fetched rather than kept from
                                          // RefreshAsync. A null result shows the default error,
                                          // and the finally block still clears IsBusy.
                                          var customer = await GetCustomerAsync().ConfigureAwait(false);
                                          if (customer == null)
                                          {
                                              ErrorMessage = AppResources.ErrorMessage_Default;
                                              return;
                                          }

                                          // All five fields are written whatever the form type.
                                          // Fields hidden on this form carry the values
                                          // RefreshAsync loaded into the properties.
                                          customer.FirstName = FirstName;
                                          customer.LastName = LastName;
                                          customer.PhoneNumber = Phone;
                                          customer.Email = Email;
                                          customer.ZipCode = ZipCode;

                                          await SaveProfileAsync(customer).ConfigureAwait(false);

                                          // Navigation back happens only when SaveProfileAsync
                                          // returned without throwing. A FlurlHttpException skips
                                          // this line and leaves the page open.
                                          Dispatcher.RunOnUiThread(async () => await App.AppShell.CurrentItem
                                              .Navigation
                                              .PopAsync()
                                              .ConfigureAwait(false));
                                      }
                                      catch (FlurlHttpException)
                                      {
                                          // SaveProfileAsync has shown the message; the page stays open with the edit.
                                      }
                                      finally
                                      {
                                          // Runs on the null-customer return and on the HTTP-error
                                          // path as well as on success.
                                          Dispatcher.RunOnUiThread(() => IsBusy = false);
                                      }
                                  }, false)
        );

        #endregion

        #endregion

        #region Functions

        /// <summary>
        /// The Show flags are computed from FormType, so change notifications are raised here for
        /// bindings read before the query value arrived. Refresh then reloads the field values.
        /// </summary>
        protected override void WhenEnter()
        {
            Title = GetTitle();
            RaisePropertyChanged(() => ShowName);
            RaisePropertyChanged(() => ShowEmail);
            RaisePropertyChanged(() => ShowPhone);
            RaisePropertyChanged(() => ShowZipCode);
            Refresh.Execute(null);
        }

        /// <summary>
        /// The first matching flag wins in the order name, email, phone, postal code. For example,
        /// the email form type gives EditEmail, and no match gives an empty title.
        /// </summary>
        private string GetTitle()
        {
            if (ShowName)
            {
                return AppResources.EditProfileView_EditName;
            }

            if (ShowEmail)
            {
                return AppResources.EditProfileView_EditEmail;
            }

            if (ShowPhone)
            {
                return AppResources.EditProfileView_EditPhone;
            }

            if (ShowZipCode)
            {
                return AppResources.EditProfileView_EditPostalCode;
            }

            return string.Empty;
        }

        protected override void WhenLeave()
        {
        }

        /// <summary>
        /// The five assignments run on the UI thread. Each one goes through a base setter that
        /// calls Validate, which does nothing until IsLoaded is true.
        /// </summary>
        protected override async Task RefreshAsync(object parameter)
        {
            var customer = await GetCustomerAsync().ConfigureAwait(false);

            Dispatcher.RunOnUiThread(() =>
            {
                FirstName = customer.FirstName;
                LastName = customer.LastName;
                Email = customer.Email;
                Phone = customer.PhoneNumber;
                ZipCode = customer.ZipCode;
            });
        }

        #endregion
    }
}
