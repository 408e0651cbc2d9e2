/*
 * View model for a profile screen's customer-service section: it exposes support phone and email,
 * row-visibility flags, localized labels and three tap commands. The constructor sets the title
 * and loads market-specific contact data through UpdateMarketLanguage. On a language change,
 * InternalOnLanguageChanged resets the title, raises notifications for the computed label
 * properties, and then reloads the contact data. Commands are built on first access and cached,
 * and the call and email commands do nothing when their target value is empty.
 */
using System;
using System.Collections.Generic;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.AppStore;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Sections
{
    public class CustomerSectionViewModel : ProfileSectionBase
    {
        private readonly IMarketLanguageService _marketLanguageService;
        private readonly IAppStoreService _appStoreService;
        /// <summary>
        /// Set from whether the localized URLs are non-blank. The URLs themselves are not kept.
        /// </summary>
        private bool _showCommonQuestionsRow;
        private bool _showFeedbackRow;
        private string _phoneNumber;
        private string _email;
        private TapCommand _call;
        private TapCommand _sendMail;
        private TapCommand _showRatingOptionsCommand;

        public CustomerSectionViewModel(IMarketLanguageService marketLanguageService, IAppStoreService appStoreService)
        {
            _marketLanguageService = marketLanguageService;
            _appStoreService = appStoreService;
            Title = AppResources.ProfileView_CustomerSection_Header;
            // Only queues the contact-data assignments onto the UI thread, so PhoneNumber and
            // Email may still be null right after construction.
            UpdateMarketLanguage();
        }

        public bool ShowCommonQuestionsRow
        {
            get => _showCommonQuestionsRow;
            set => Set(ref _showCommonQuestionsRow, value);
        }

        public bool ShowFeedbackRow
        {
            get => _showFeedbackRow;
            set => Set(ref _showFeedbackRow, value);
        }

        public string ProfileViewCustomerSectionCommonQuestions => AppResources.ProfileView_CustomerSection_CommonQuestions;

        public string ProfileViewCustomerSectionGiveFeedback => AppResources.ProfileView_CustomerSection_GiveFeedback;

        public string ProfileViewCustomerSectionInfoText => Localizer.GetString("ProfileView_CustomerSection_InfoText");

        /// <summary>
        /// Built on every read. For example, on Android with a language code other than "fi", the
        /// result is the rating resource followed by " Google Play".
        /// </summary>
        public string ProfileViewCustomerSectionRatingText => AppResources.ProfileView_CustomerSection_RatingText + GetAppStoreText();

        protected override void InternalOnLanguageChanged()
        {
            Title = AppResources.ProfileView_CustomerSection_Header;
            // These label getters read resources each time and have no backing field, so bindings
            // only see the new language through these explicit notifications.
            RaisePropertyChanged(() => ProfileViewCustomerSectionInfoText);
            RaisePropertyChanged(() => ProfileViewCustomerSectionCommonQuestions);
            RaisePropertyChanged(() => ProfileViewCustomerSectionGiveFeedback);
            RaisePropertyChanged(() => ProfileViewCustomerSectionRatingText);
            // Runs last so that phone, email and row flags are reloaded for the language just
            // selected.
            UpdateMarketLanguage();
        }

        private void UpdateMarketLanguage()
        {
            // The URLs are read on the calling thread and captured by the dispatched closure
            // below.
            var commonQuestionsUrl = Localizer.GetString("CommonQuestionsUrl", true);
            var feedbackUrl = Xamarin.Essentials.DeviceInfo.Platform.IsAndroid()
                ? Localizer.GetString("FeedbackUrl_Android", true)
                : Localizer.GetString("FeedbackUrl_iOS", true);

            // The assignments raise property-changed events for bindings, so they are marshalled
            // to the UI thread.
            Dispatcher.RunOnUiThread(() =>
            {
                PhoneNumber = Localizer.GetString("SupportPhoneNumber", true);
                Email = Localizer.GetString("SupportEmail", true);
                // A null, empty or whitespace URL hides the row.
                ShowCommonQuestionsRow = !string.IsNullOrWhiteSpace(commonQuestionsUrl);
                ShowFeedbackRow = !string.IsNullOrWhiteSpace(feedbackUrl);
            });
        }

        private string GetAppStoreText()
        {
            // For the language code "fi", no store name is appended.
            if (Settings.SelectedLanguageCode == "fi")
            {
                return string.Empty;
            }

            if (Device.RuntimePlatform == "Android")
            {
                // The leading space separates the store name from the rating text it is
                // concatenated onto.
                return " Google Play";
            }

            if (Device.RuntimePlatform == "iOS")
            {
                return " App Store";                
            }

            // Any other runtime platform also gets no suffix.
            return string.Empty;
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => Set(ref _phoneNumber, value);
        }

        public string Email
        {
            get => _email;
            set => Set(ref _email, value);
        }

        public TapCommand Call
        {
            // Built once and stored in _call, so every read returns the same command instance.
            get => _call ?? (_call = new TapCommand(() =>
            {
                // With no number loaded, tapping does nothing and no analytics event is sent.
                if (string.IsNullOrEmpty(PhoneNumber))
                {
                    return;
                }
                
                try
                {
                    PhoneDialer.Open(PhoneNumber);

                    // Reached only if PhoneDialer.Open did not throw, so failed dial attempts are
                    // not tracked.
                    ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent) {
                        { AnalyticsParameter.ItemId, "customer_service_call" },
                        { AnalyticsParameter.ContentType, "profile" },
                    });
                }
                catch (FeatureNotSupportedException feEx)
                {
                    // Thrown by Xamarin.Essentials when the device cannot place calls. It is
                    // logged exactly like any other failure.
                    Logger.TrackError(feEx);
                }
                catch (Exception ex)
                {
                    Logger.TrackError(ex);
                }
                
            }));
        }

        public TapCommand SendEmail
        {
            // The async lambda catches its own exceptions, so failures from ComposeAsync are
            // logged instead of escaping the command.
            get => _sendMail ?? (_sendMail = new TapCommand(async () =>
            {
                if (string.IsNullOrEmpty(Email))
                {
                    return;
                }
                
                try
                {
                    // Opens a draft with an empty subject and body, addressed only to the support
                    // address.
                    var message = new EmailMessage
                    {
                        Subject = string.Empty,
                        Body = string.Empty,
                        To = new List<string> {Email}
                    };

                    await Xamarin.Essentials.Email.ComposeAsync(message);
                    
                    // Tracked only after ComposeAsync completes without an exception.
                    ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent) {
                        { AnalyticsParameter.ItemId, "customer_service_email" },
                        { AnalyticsParameter.ContentType, "profile" },
                    });
                }
                catch (FeatureNotSupportedException feEx)
                {
                    Logger.TrackError(feEx);
                }
                catch (Exception exception)
                {
                    Logger.TrackError(exception);
                }
            }));
        }

        public TapCommand ShowRatingOptionsCommand
        {
            get => _showRatingOptionsCommand ?? (_showRatingOptionsCommand = new TapCommand(() =>
            {
                // Delegates entirely to the store service, with no analytics or exception handling
                // here.
                _appStoreService.OpenStoreReviewPage();
            }));
        }
    }
}
