/*
 * Shows the wish-list dialogs on the app's main page: a text prompt for naming a new list, and two
 * action sheets that ask to confirm removing or clearing a list. A name from the prompt goes with
 * the stored customer's id to the wish-list service, which creates the list. Each action sheet
 * reduces the tapped button's text to a bool.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;
using static Brasavia.Mobile.App.ViewModelLocator;

namespace Brasavia.Mobile.App.Features.Lists.Dialog
{
    public static class WishListDialogHelper
    {
        public static async Task<WishListModel> CreateListAsync(IWishListService wishListService)
        {
            var listName = await Application.Current.MainPage.DisplayPromptAsync(AppResources.WishListsView_CreateNew_Title,
                                                                   AppResources.WishListsView_CreateNew_Message,
                                                                   AppResources.Alert_OK,
                                                                   AppResources.Alert_Cancel,
                                                                   AppResources.WishListsView_CreateNew_Placeholder).ConfigureAwait(false);
            
            // A cancelled prompt or a blank or whitespace-only name returns null without looking
            // up the customer or calling the service, so callers must treat null as nothing
            // created.
            if (string.IsNullOrWhiteSpace(listName))
            {
                return null;
            }

            // Settings comes from the static ViewModelLocator import, and the customer's id is
            // passed to the service along with the name.
            var customer = await Settings.GetCustomerAsync().ConfigureAwait(false);
            return await wishListService.CreateListAsync(listName, customer.CustomerId).ConfigureAwait(false);
        }

        public static async Task<bool> DisplayRemoveListActionSheet()
        {
            var cancelActionString = AppResources.Alert_Cancel;
            var removeActionString = AppResources.Common_Remove;
            var result = await Application.Current.MainPage.DisplayCustomActionSheet(AppResources.WishListsView_RemoveListQuestion,
                                                                    cancelActionString,
                                                                    removeActionString);
            // The sheet returns the tapped button's text, so only a match with the localized
            // Remove text confirms; cancel, dismissal or any other result gives false.
            return result == removeActionString;
        }

        
        public static async Task<bool> DisplayClearListActionSheet()
        {
            var cancelActionString = AppResources.Alert_Cancel;
            var okActionString = AppResources.Alert_OK;
            var result = await Application.Current.MainPage.DisplayCustomActionSheet(AppResources.WishListsView_ClearListQuestion,
                                                                                     cancelActionString,
                                                                                     okActionString);
            // Same rule as the remove sheet, with the OK text as the confirming button.
            return result == okActionString;
        }
    }
}
