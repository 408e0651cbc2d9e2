using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Features.Cart
{
	/// <summary>
	///     Static class containing the logic for a cart item, including warnings which should be displayed and quantity
	///     adjusting logic.
	/// </summary>
	public static class CartItemHelper
	{
		/// <summary>
		///     The warning text to display for a item.
		/// </summary>
		/// <param name="item">The cart item to determine the warning text for.</param>
		/// <returns>The warning to show with the item or <c>null</c> if no warning should be shown.</returns>
		public static string GetWarningText(CartItemViewModel item)
		{
			// Both flags come from the selected store, and the rules below are checked in order,
			// so the first match wins.
			var isLocalStore = StoreHelper.IsLocalStore(ViewModelLocator.Settings.SelectedStoreId);
			var isWebshop = StoreHelper.IsWebShop(ViewModelLocator.Settings.SelectedStoreId);

			// Household limit applies only in a local store where stock covers the requested
			// quantity; with max 2, quantity 5 and stock 10, this shows max 2.
			if (item.HasMaxQuantity && item.MaxQuantity < item.Quantity && item.AvailableStockQuantity >= item.Quantity
			    && isLocalStore)
			{
				return string.Format(AppResources.Cart_Stock_MaxQuantityHousehold, item.MaxQuantity);
			}

			// Partial stock: stock 3 with quantity 5 warns that the request exceeds what is
			// available.
			if (item.AvailableStockQuantity > 0 && item.AvailableStockQuantity < item.Quantity && isLocalStore)
			{
				return AppResources.Cart_Stock_OutOfStockExceededQuantity;
			}

			if (item.AvailableStockQuantity <= 0 && isLocalStore)
			{
				return AppResources.Cart_Stock_OutOfStockDisclaimer;
			}

			// Reached when none of the local stock rules matched, for example outside a local
			// store.
			if (item.HasMaxQuantity && item.Quantity > item.MaxQuantity)
			{
				return AppResources.Cart_Stock_ExceededInternalMaxQuantity;
			}

			if (item.NotToBeSoldInWebShop && isWebshop)
			{
				return AppResources.Cart_Stock_NotSoldInWebShop;
			}

			// Service packages get the same text as items not sold online, whatever the store.
			if (item.IsServicePackage)
			{
				return AppResources.Cart_Stock_NotSoldInWebShop;
			}

			return null;
		}

		/// <summary>
		///     Determines the quantity the cart should adjust the item to.
		/// </summary>
		/// <param name="item">The cart item to determine the adjusted quantity for.</param>
		/// <returns>The quantity the cart should adjust the item to.</returns>
		public static int GetAdjustedQuantity(CartItemViewModel item)
		{
			var isLocalStore = StoreHelper.IsLocalStore(ViewModelLocator.Settings.SelectedStoreId);
			var isWebshop = StoreHelper.IsWebShop(ViewModelLocator.Settings.SelectedStoreId);

			if (item.HasMaxQuantity && item.MaxQuantity < item.Quantity && item.AvailableStockQuantity >= item.Quantity
			    && isLocalStore)
			{
				return item.MaxQuantity;
			}

			if (item.AvailableStockQuantity > 0 && item.AvailableStockQuantity < item.Quantity && isLocalStore)
			{
				return item.AvailableStockQuantity;
			}

			// No stock, including a negative count, removes the line in a local store.
			if (item.AvailableStockQuantity <= 0 && isLocalStore)
			{
				return 0;
			}

			if (item.HasMaxQuantity && item.Quantity > item.MaxQuantity)
			{
				return item.MaxQuantity;
			}

			if (item.NotToBeSoldInWebShop && isWebshop)
			{
				return 0;
			}

			if (item.IsServicePackage)
			{
				return 0;
			}

			// When no rule applies, the quantity stays unchanged.
			return item.Quantity;
		}
	}
}
