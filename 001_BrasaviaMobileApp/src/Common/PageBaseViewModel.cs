/*
 * Base view model for Shell pages that tracks activation, back-navigation state and three mutually
 * exclusive user messages. Its Enter command refreshes CanGoBack and consumes any navigation-cache
 * entry named by the cachekey query parameter. It then marks the model active, detects a market or
 * language change, runs WhenEnter on the UI thread and checks connectivity. Leave deactivates the
 * model and calls WhenLeave. Confirmation, warning and error messages follow one rule: setting any
 * one of them to text clears the other two. Exceptions inside Enter and Leave are logged and
 * replaced by a generic error alert.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Thread;
using GalaSoft.MvvmLight.Command;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms    ;

namespace Brasavia.Mobile.App.Common
{
    [QueryProperty(nameof(CacheKey), "cachekey")]
    [QueryProperty(nameof(UsePreset), "preset")]
    public abstract class PageBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// Market and language code seen at the last Enter; UpdateLoaded compares them with the
        /// current settings to detect a change.
        /// </summary>
        private int _loadedWithMarket;
        private string _loadedWithMarketLanguage;
        private string _usePreset;
        private TapCommand _goBack;
        private TapCommand _goBackWithoutAnimation;
        private bool _canGoBack;
        private RelayCommand _enter;
        private RelayCommand _leave;

        protected abstract void WhenEnter();

        protected abstract void WhenLeave();

        public string CacheKey { get; set; }

        /// <summary>
        /// Blank or unset text falls back to "True", so IsPreset defaults to true; the setter
        /// raises a change for IsPreset, not for UsePreset.
        /// </summary>
        public string UsePreset
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_usePreset))
                    return _usePreset;
                return true.ToString();
            }
            set
            {
                _usePreset = value;
                RaisePropertyChanged(() => IsPreset);
            }
        }

        /// <summary>
        /// bool.Parse accepts only "true" or "false", in any case, so a preset value such as "1" or
        /// "yes" throws FormatException when this is read.
        /// </summary>
        public bool IsPreset => bool.Parse(UsePreset);

        /// <summary>
        /// Created on first access and reused; the two back commands differ only in whether
        /// GoBackAsync animates.
        /// </summary>
        public TapCommand GoBack => _goBack ?? (_goBack = new TapCommand(async () =>
        {
            await GoBackAsync(true);
        }));

        public TapCommand GoBackWithoutAnimation => _goBackWithoutAnimation ?? (_goBackWithoutAnimation = new TapCommand(async () =>
        {
            await GoBackAsync(false);
        }));

        public bool CanGoBack
        {
            get => _canGoBack;
            set => Set(ref _canGoBack, value);
        }

        /// <summary>
        /// Null-conditional access yields null when there is no current Shell, proxy or stack, and
        /// a lifted comparison with null is false; e.g. a stack of 1 page gives false, 2 pages give
        /// true.
        /// </summary>
        protected virtual Task<bool> CanGoBackAsync()
        {
            return Task.FromResult(Shell.Current?.NavigationProxy?.NavigationStack?.Count > 1);
        }

        protected virtual async Task GoBackAsync(bool animate)
        {
            await NavigationHelper.NavigateBackAsync(animate).ConfigureAwait(false);
        }

        protected virtual void UseNavigationCache(string cachedJson)
        {
        }

        /// <summary>
        /// The default just forwards to UseNavigationCache; an override of this method replaces
        /// that forwarding, so the synchronous hook then runs only if the override calls it.
        /// </summary>
        protected virtual Task UseNavigationCacheAsync(string cachedJson)
        {
            UseNavigationCache(cachedJson);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Steps run in a fixed order so that WhenEnter sees refreshed state: CanGoBack first, then
        /// the cache entry, which is read once because retrieval deletes it, then IsActive and the
        /// market/language check.
        /// </summary>
        public RelayCommand Enter => _enter ?? (_enter = new RelayCommand(async () =>
        {
            try
            {
                if (await CanGoBackAsync())
                    CanGoBack = true;
                else
                    CanGoBack = false;

                if (!string.IsNullOrWhiteSpace(CacheKey))
                {
                    var cachedJson = NavigationHelper.GetAndDeleteFromNavigationCache(CacheKey);
                    // After ConfigureAwait(false) the remaining steps may run on a worker thread;
                    // WhenEnter and the warning text go through Dispatcher to reach the UI thread.
                    await UseNavigationCacheAsync(cachedJson).ConfigureAwait(false);
                }

                IsActive = true;

                UpdateLoaded();

                Dispatcher.RunOnUiThread(WhenEnter);

                IsConnected();
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
                await App.ShowErrorAlertAsync(string.Empty, string.Empty);
            }
        }));

        /// <summary>
        /// On the first Enter the fields still hold 0 and null, so any non-null language code
        /// counts as a change and LanguageChanged runs once; after that it runs only when market or
        /// language differ from the previous Enter.
        /// </summary>
        private void UpdateLoaded()
        {
            if (Settings.SelectedLanguageCode != _loadedWithMarketLanguage ||
                Settings.SelectedMarket != _loadedWithMarket)
            {
                IsLoaded = false;
                LanguageChanged();
            }

            _loadedWithMarket = Settings.SelectedMarket;
            _loadedWithMarketLanguage = Settings.SelectedLanguageCode;
        }

        protected virtual void LanguageChanged()
        {
        }

        /// <summary>
        /// Unlike WhenEnter, WhenLeave runs on whatever thread executes the command, after IsActive
        /// has been cleared.
        /// </summary>
        public RelayCommand Leave => _leave ?? (_leave = new RelayCommand(async () =>
        {
            try
            {
                IsActive = false;

                WhenLeave();
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
                await App.ShowErrorAlertAsync(string.Empty, string.Empty);
            }
        }));

        /// <summary>
        /// Returns -1 for null, empty, non-numeric or out-of-range text and logs each case: "42"
        /// gives 42, "abc" gives -1 through FormatException, "99999999999" gives -1 through
        /// OverflowException. A literal "-1" cannot be told apart from a failure.
        /// </summary>
        protected int SafeCastToInt(string stringId)
        {
            if (string.IsNullOrEmpty(stringId))
            {
                Logger.TrackError(new ArgumentException(stringId));
                return -1;
            }

            try
            {
                return int.Parse(stringId);
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
                return -1;
            }
        }

        /// <summary>
        /// Returns false when offline and, unless setWarningMessage is false, shows the
        /// no-connection warning, which also clears any confirmation or error text.
        /// </summary>
        protected bool IsConnected(bool setWarningMessage = true)
        {
            if (IsNotConnected)
            {
                if (setWarningMessage)
                {
                    Dispatcher.RunOnUiThread(() =>
                    {
                        WarningMessage = AppResources.WarningMessage_NoInternetConnection;
                    });
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Assigning ErrorMessage clears any confirmation or warning text, as any non-empty message
        /// does.
        /// </summary>
        protected void ShowWebServiceExceptionMessage()
        {
            Dispatcher.RunOnUiThread(() =>
            {
                ErrorMessage = AppResources
                    .BasePageViewModel_WeAreCurrentlyExperiencesTechnicalDifficultiesPleaseTryAgainShortly;
            });
        }

        private string _confirmationMessage;

        public string ConfirmationMessage
        {
            get => _confirmationMessage;
            // All three message setters share this pattern. Non-empty text clears the other two by
            // assigning null, and null skips the clearing branch, so setters don't cascade.
            // Re-assigning the same non-null text still raises PropertyChanged so bound views
            // refresh, while null over null does nothing.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    WarningMessage = null;
                    ErrorMessage = null;
                }

                if (value == ConfirmationMessage)
                {
                    if (value == null)
                        return;

                    RaisePropertyChanged(nameof(ConfirmationMessage));
                }
                else
                {
                    Set(ref _confirmationMessage, value);
                }
            }
        }

        private string _warningMessage;

        public string WarningMessage
        {
            get => _warningMessage;
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ConfirmationMessage = null;
                    ErrorMessage = null;
                }

                if (value == WarningMessage)
                {
                    if (value == null)
                        return;

                    RaisePropertyChanged(nameof(WarningMessage));
                }
                else
                {
                    Set(ref _warningMessage, value);
                }
            }
        }

        private string _errorMessage;

        public string ErrorMessage
        {
            get => _errorMessage;
            // Example: ErrorMessage = "x" sets ConfirmationMessage and WarningMessage to null and
            // stores "x"; assigning "x" again only re-raises the notification.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ConfirmationMessage = null;
                    WarningMessage = null;
                }

                if (value == ErrorMessage)
                {
                    if (value == null)
                        return;

                    RaisePropertyChanged(nameof(ErrorMessage));
                }
                else
                {
                    Set(ref _errorMessage, value);
                }
            }
        }

        private TapCommand _confirmationPanelTapCommand;

        /// <summary>
        /// Tapping a message panel dismisses that message; the warning and error panels below do
        /// the same for their own text, and each returns early when nothing is shown.
        /// </summary>
        public virtual TapCommand ConfirmationPanelTapCommand => _confirmationPanelTapCommand ??
                                                                 (_confirmationPanelTapCommand =
                                                                     new TapCommand(() =>
                                                                     {
                                                                         if (ConfirmationMessage == null)
                                                                             return;

                                                                         ConfirmationMessage = null;
                                                                     }));

        private TapCommand _warningPanelTapCommand;

        public virtual TapCommand WarningPanelTapCommand => _warningPanelTapCommand ??
                                                            (_warningPanelTapCommand =
                                                                new TapCommand(() =>
                                                                {
                                                                    if (WarningMessage == null)
                                                                        return;

                                                                    WarningMessage = null;
                                                                }));

        private TapCommand _errorPanelTapCommand;

        public virtual TapCommand ErrorPanelTapCommand => _errorPanelTapCommand ??
                                                          (_errorPanelTapCommand =
                                                              new TapCommand(() =>
                                                              {
                                                                  if (ErrorMessage == null)
                                                                      return;

                                                                  ErrorMessage = null;
                                                              }));

        protected bool IsCurrentPage(string url)
        {
            var uri = Shell.Current?.CurrentState?.Location;
            if (uri == null)
                return false;

            if (!uri.IsAbsoluteUri)
            {
                // Segments works only on absolute URIs, so a relative location is rebuilt as
                // absolute first; text that isn't a valid absolute URI makes this constructor
                // throw.
                uri = new Uri(uri.ToString(), UriKind.Absolute);
            }

            return uri.Segments.LastOrDefault() == url;
        }
    }
}
