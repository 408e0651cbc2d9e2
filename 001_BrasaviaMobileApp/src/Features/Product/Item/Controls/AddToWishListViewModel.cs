/*
 * Lets a product view add one unit of an article to a wish list the user picks. PreSet stores the
 * article id, name and category and sets IsLoaded. The Add command then checks for a stored
 * customer: with none it shows a login popup, otherwise it loads the cached lists and shows a
 * list-selection popup. The popup reports the chosen list through a weak callback, which adds the
 * article on a background task, tracks an analytics event and sends a confirmation message.
 * Failures in either stage show an error alert and are logged.
 */
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Login;
using Brasavia.Mobile.App.Common.Messages;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Features.Lists;
using Brasavia.Mobile.App.Features.Product.Messages;
using GalaSoft.MvvmLight.Helpers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class AddToWishListViewModel : MinimalBaseViewModel
    {
        #region Private fields

        private readonly IWishListService _wishListService;
        private string _articleId;
        private string _articleName;
        private string _categoryId;
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Every add uses quantity 1, and the analytics event reports this same value.
        /// </summary>
        private const int DefaultQuantity = 1;

        private TapCommand _add;

        #endregion Private fields

        #region Constructors

        public AddToWishListViewModel(IWishListService wishListService)
        {
            _wishListService = wishListService;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Add proceeds only once IsLoaded is true, which this sets, so this must run before the
        /// command is useful.
        /// </summary>
        public void PreSet(string articleId, string articleName, string categoryId)
        {
            _articleId = articleId;
            _articleName = articleName;
            _categoryId = categoryId;
            IsLoaded = true;
        }

        #endregion Public Methods

        #region Commands

        /// <summary>
        /// Built on first read and then reused; a tap does nothing when the model is not loaded, is
        /// busy, or has no article id.
        /// </summary>
        public TapCommand Add => _add ?? (_add = new TapCommand(async () =>
         {
             if (!IsLoaded)
                 return;

             if (IsBusy)
                 return;

             if (string.IsNullOrEmpty(_articleId))
                 return;

             await SelectWishListAsync(_articleId).ConfigureAwait(false);
         }));

        private async Task SelectWishListAsync(string articleId)
        {
            try
            {
                var customer = await Settings.GetCustomerAsync().ConfigureAwait(false);

                // A null customer is handled as not logged in: nothing is added, and the user has
                // to tap Add again after logging in.
                if (customer == null)
                {
                    var loginView = new LoginToEnablePopup
                    {
                        Description = AppResources.WishListsView_LogInToMyBrasavia,
                        BindingContext = new Common.Controls.Popup.PopUpPageBaseViewModel()
                    };
                    await App.AppShell.PopUp.PushAsync(loginView).ConfigureAwait(false);
                    return;
                }

                var lists = await _wishListService.GetListsUsingCacheAsync().ConfigureAwait(false);

                // HandlePopupSelection is wrapped in a WeakAction, so the popup holds this view
                // model only weakly; once it has been collected, a selection is no longer
                // delivered.
                var popup = new SelectWishListPopup()
                {
                    BindingContext = new SelectWishListPopupViewModel(lists, _wishListService, new WeakAction<WishListModel>(HandlePopupSelection))
                };

                await App.AppShell.PopUp.PushAsync(popup).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                await App.ShowErrorAlertAsync(string.Empty, string.Empty);
                Logger.TrackError(e);
            }
        }

        /// <summary>
        /// A null list is ignored. The add is started with Task.Run and not awaited, so this
        /// callback returns at once; errors are handled inside AddArticleToListAsync.
        /// </summary>
        private void HandlePopupSelection(WishListModel list)
        {
            if (list != null)
            {
                System.Threading.Tasks.Task.Run(async () =>
                {
                    // _articleId is read when the task runs, not when the popup opened, so a
                    // PreSet in between changes which article is added.
                    await AddArticleToListAsync(list, _articleId).ConfigureAwait(false);
                });
            }
        }

        private async Task AddArticleToListAsync(WishListModel list, string articleId)
        {
            try
            {
                await _wishListService.AddOrUpdateItemAsync(list.ListId, articleId, DefaultQuantity).ConfigureAwait(false);

                var analyticsEvent = new AnalyticsEvent(AnalyticsEventName.AddToWishlist)
                    {
                        {AnalyticsParameter.Quantity, DefaultQuantity.ToString()}
                    };

                analyticsEvent.Items.Add(new AnalyticsEventItem(itemId: articleId, itemName: _articleName, itemCategory: _categoryId));

                ViewModelLocator.Analytics.TrackEvent(analyticsEvent);

                // Names are upper-cased with the invariant culture; a null name stays null and
                // string.Format writes it as empty text.
                var trimmedArticleName = _articleName?.ToUpperInvariant();
                var trimmedListname = list?.Name?.ToUpperInvariant();
                // The message carries the article id, the formatted text and this view model as
                // sender.
                Messenger.Send(new AddedToWishListMessage(articleId, string.Format(AppResources.WishList_HasBeenAddedToShoppingList, trimmedArticleName, trimmedListname), this));
            }
            catch (Exception e)
            {
                await App.ShowErrorAlertAsync(string.Empty, string.Empty);
                Logger.TrackError(e);
            }
        }

        #endregion Commands
    }
}
