using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Cart
{
	/// <summary>
	/// Static helpers that show platform dialogs on the current main page, so they must run while a
	/// main page exists.
	/// </summary>
	public static class CartDialogHelper
	{
		/// <summary>
		///     Prompts the user with the question if they want to clear the cart. If the OK button is pressed <c>true</c> is
		///     returned.
		/// </summary>
		/// <returns><c>true</c> if the user want to clear the cart otherwise <c>false</c>.</returns>
		public static async Task<bool> DisplayClearCartActionSheetAsync()
		{
			var cancelActionString = AppResources.Alert_Cancel;
			var okActionString = AppResources.Alert_OK;

			var result = await Application.Current.MainPage.DisplayCustomActionSheet(
				AppResources.Cart_ClearCartQuestion,
				cancelActionString,
				okActionString);

			// Only the OK button counts as consent; cancel, dismissing the sheet or any other
			// result returns false.
			return result == okActionString;
		}

		/// <summary>
		///     Prompts the user to name the new wish list.
		/// </summary>
		/// <returns>The created <see cref="WishListModel"/> if succesfull otherwise <c>null</c>.</returns>
		public static async Task<WishListModel> DisplayCreateWishListPromptAsync()
		{
			var listName = await Application.Current.MainPage.DisplayPromptAsync(
				AppResources.WishListsView_CreateNew_Title,
				AppResources.WishListsView_CreateNew_Message,
				AppResources.Alert_OK,
				AppResources.Alert_Cancel,
				AppResources.WishListsView_CreateNew_Placeholder);

			// A cancelled prompt or a blank name creates no list and returns null.
			if (string.IsNullOrWhiteSpace(listName))
			{
				return null;
			}

			// ConfigureAwait(false) means the rest may continue off the UI thread, so callers
			// should not touch UI from here without marshalling.
			var customer = await ViewModelLocator.Settings.GetCustomerAsync().ConfigureAwait(false);
			// The customer may be missing, so a null customer ID is passed on.
			return await ViewModelLocator.WishListService.CreateListAsync(listName, customer?.CustomerId).ConfigureAwait(false);
		}
	}
}
