/*
 * Backs the My Brasavia profile section: it exposes localized labels, the section logo and the
 * signed-in customer's name and picture for binding, and offers commands to show a QR code popup
 * and to log out. ChangeUser stores the customer and identity and raises change notifications on
 * the UI thread. InternalOnLanguageChanged, reached through the base class, refreshes the
 * localized texts when the language switches.
 */
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Identity;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Features.Profile.Controls;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Sections
{
    public class MyBrasaviaSectionViewModel : ProfileSectionBase
    {
        /// <summary>
        /// Read from the selected language on every get, so a language switch only needs the change
        /// notification that InternalOnLanguageChanged raises.
        /// </summary>
        public string MyBrasaviaImage => AssetsHelper.GetMyBrasaviaBlueInlineImage(Settings.SelectedLanguageCode);
        public string BrasaviaImage => MyBrasaviaImage;

        public double MyBrasaviaImageWidth => AssetsHelper.GetMyBrasaviaBlueInlineImageWidth(Settings.SelectedLanguageCode);

        private BrasaviaCustomerModel _user;
        private BrasaviaIdentityModel _identity;
        private TapCommand _showQrCode;
        private readonly ICustomerService _customerService;
        /// <summary>
        /// Created on first access and reused. The popup gets whatever user is stored at that
        /// moment, which is null before ChangeUser supplies one. The analytics event is sent only
        /// after the push has been awaited.
        /// </summary>
        public TapCommand ShowQrCode =>
            _showQrCode ?? (_showQrCode = new TapCommand(async () =>
            {
                var popup = new QRCodePopupView
                {
                    BindingContext = new QRCodePopupViewModel(_user)
                };
                await App.AppShell.PopUp.PushAsync(popup).ConfigureAwait(false);

                ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                {
                    {AnalyticsParameter.ItemId, "qr_code"},
                    {AnalyticsParameter.ContentType, "profile"},
                });
            }));

        public MyBrasaviaSectionViewModel(ICustomerService customerService)
        {
            _customerService = customerService;
            // Title holds an uppercased copy of the header, so it has to be rebuilt when the
            // language changes.
            Title = AppResources.ProfileView_MyBrasavia_Header.ToUpper();
        }
        
        private bool _isLoggedIn;
        public bool IsLoggedIn
        {
            get => _isLoggedIn;
            set => Set(ref _isLoggedIn, value);
        }

        public void ChangeUser(BrasaviaCustomerModel user, BrasaviaIdentityModel identity)
        {
            // Returns before storing either argument when the new user equals the current one, so
            // the identity is not replaced and no notifications are raised. A null current user
            // always passes this check.
            if (_user != null && _user.Equals(user)) return;

            _user = user;
            _identity = identity;

            Dispatcher.RunOnUiThread(() =>
            {
                var isValidUser = _user != null;

                // Name and image notifications are raised only for a non-null user. With a null
                // user, only IsLoggedIn changes, to false.
                if (isValidUser)
                {
                    RaisePropertyChanged(() => UserFirstAndLastName);
                    RaisePropertyChanged(() => UserProfileImage);
                    RaisePropertyChanged(() => HasImage);
                    RaisePropertyChanged(() => HasNotImage);
                }

                // Set last, so the name and image are already refreshed when views react to the
                // logged-in state.
                IsLoggedIn = isValidUser;
            });
        }

        /// <summary>
        /// With FirstName "Ana" and LastName "Silva" this gives "Ana Silva". With no user, both
        /// parts are null and the result is a single space.
        /// </summary>
        public string UserFirstAndLastName => _user?.FirstName + " " + _user?.LastName;
        /// <summary>
        /// Empty rather than null when there is no identity or picture, which HasImage and
        /// HasNotImage rely on.
        /// </summary>
        public string UserProfileImage => _identity?.Picture ?? string.Empty;

        public bool HasImage => !string.IsNullOrEmpty(UserProfileImage);
        public bool HasNotImage => !HasImage;

        private TapCommand _logOut;
        public TapCommand LogOut =>
            _logOut ?? (_logOut = new TapCommand(async () =>
            {
                // If LogOutAsync throws, the analytics event below is not sent.
                await _customerService.LogOutAsync().ConfigureAwait(false);

                ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                {
                    {AnalyticsParameter.ItemId, "logout"},
                    {AnalyticsParameter.ContentType, "profile"},
                });
        }));

        #region Language
        public string ShowDiscountTitle => AppResources.ProfileView_ShowDiscountCode;
        public string LogInDescription => AppResources.ProfileView_Header_LogInDescription;
        public string LogInLabel => AppResources.ProfileView_Header_LogIn;
        public string LogOutLabel => AppResources.ProfileView_Header_LogOut;
        public string CreateAccountLabel => AppResources.ProfileView_Header_CreateAccount;
        public string ProfileViewEditProfile => AppResources.ProfileView_MyBrasavia_MyInfo;
        public string ProfileViewMyReceipts => AppResources.ProfileView_MyBrasavia_MyReceipts;
        public string ProfileViewMyOrders => AppResources.ProfileView_MyBrasavia_MyOrders;
        public string ProfileViewMyStores => AppResources.ProfileView_MyBrasavia_MyStores;
        public string ProfileSubscribeToNewsletter => AppResources.ProfileView_MyBrasavia_SubscribeToNewsletter;
        public string ProfileViewMyDiscounts => AppResources.ProfileView_MyDiscounts;

        /// <summary>
        /// Title is reassigned because it stores a copy. The other properties read resources on
        /// each get, so raising notifications is enough for bindings to fetch the new language.
        /// </summary>
        protected override void InternalOnLanguageChanged()
        {
            Title = AppResources.ProfileView_MyBrasavia_Header.ToUpper();
            RaisePropertyChanged(() => MyBrasaviaImage);
            RaisePropertyChanged(() => MyBrasaviaImageWidth);

            RaisePropertyChanged(() => LogInDescription);
            RaisePropertyChanged(() => LogInLabel);
            RaisePropertyChanged(() => LogOutLabel);
            RaisePropertyChanged(() => CreateAccountLabel);
            RaisePropertyChanged(() => ShowDiscountTitle);
            RaisePropertyChanged(() => ProfileViewEditProfile);
            RaisePropertyChanged(() => ProfileViewMyStores);
            RaisePropertyChanged(() => ProfileSubscribeToNewsletter);
            RaisePropertyChanged(() => ProfileViewMyReceipts);
            RaisePropertyChanged(() => ProfileViewMyOrders);
            RaisePropertyChanged(() => ProfileViewMyDiscounts);
        }
        #endregion
    }
}
