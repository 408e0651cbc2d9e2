/*
 * Drives an add-to-cart control for one article. PreSet must run first to supply the article id,
 * discounts and loaded flag. After that, the Add command either adds a single unit at once or
 * opens a discount popup. The quantity chosen in that popup is routed back into the same
 * background cart call, which marks the item as added on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Cart;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Features.Cart;
using GalaSoft.MvvmLight.Helpers;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
	public class AddToCartViewModel : MinimalBaseViewModel
	{
		private readonly ICartService				_cartService;
		private string								_articleId;
		private string								_articleName;
		private string								_categoryId;
		private IEnumerable<DiscountModel>			_discounts;
		private CancellationTokenSource				_cancellationTokenSource;
		private const int							DefaultQuantity = 1;
		private bool								_isAdded;
		private TapCommand _add;

		public AddToCartViewModel(ICartService cartService)
		{
			_cartService = cartService;
		}

		public bool IsAdded
		{
			get => _isAdded;
			set => Set(ref _isAdded, value);
		}

		/// <summary>
		/// Call this before Add is tapped. Passing load as false makes Add return without doing
		/// anything, and so does a null or empty articleId.
		/// </summary>
		public void PreSet(string articleId, string articleName, string categoryId, IEnumerable<DiscountModel> discountModels, bool load)
		{
			_articleId	= articleId;
			_articleName = articleName;
			_categoryId = categoryId;
			_discounts = discountModels;
			IsLoaded = load;
		}

		public TapCommand Add => _add ?? (_add = new TapCommand(async () =>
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

			// A null or empty discount list takes the default single-unit path. A non-empty one
			// leaves the quantity to the popup's selection.
			if (_discounts?.Any() == true)
			{
				var popup = new BuyMoreAndSavePopup
				{
					BindingContext = new BuyMoreAndSavePopupViewModel(_discounts, new WeakAction<int>(HandleDiscountPopupSelection))
				};

				await App.AppShell.PopUp.PushAsync(popup, true).ConfigureAwait(false);
			}
			else
			{
				AddQuantityToCart(DefaultQuantity);
			}
		}, false));

		private void HandleDiscountPopupSelection(int selectedQuantity)
		{
			AddQuantityToCart(selectedQuantity);
		}
		
		/// <summary>
		/// Fire-and-forget: IsAdded is set only after the cart call completes; if it throws,
		/// IsAdded stays false and the error alert is shown.
		/// </summary>
		private void AddQuantityToCart(int quantity)
		{
			Task.Run(async () =>
			{
				try
				{
					await _cartService.AddItemAsync(_articleId, quantity, CancellationToken.None).ConfigureAwait(false);
					// The property change is marshalled to the UI thread because this code runs on
					// a thread-pool task started by Task.Run.
					Dispatcher.RunOnUiThread(() =>
					{
						IsAdded = true;
					});
				}
				catch (Exception ex)
				{
					Logger.TrackError(ex);
					await App.ShowErrorAlertAsync(string.Empty, string.Empty);
				}
			});
		}
	}
}
