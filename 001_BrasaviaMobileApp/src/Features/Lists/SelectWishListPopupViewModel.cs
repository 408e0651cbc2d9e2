/*
 * View model for a popup that lists wish lists so the user can pick one or create a new one.
 * Picking a list stores its model and closes the popup. When the page leaves, the stored choice is
 * handed to the exit action, and then that action is dropped. A created list is placed into the
 * shown collection at its title-sorted position.
 */
namespace Brasavia.Mobile.App.Features.Lists {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using Brasavia.Mobile.App.Business.Common.Service.WishList;
	using Brasavia.Mobile.App.Common;
	using Brasavia.Mobile.App.Common.Commands;
	using Brasavia.Mobile.App.Common.Controls.Popup;
	using Brasavia.Mobile.App.Features.Lists.Dialog;
	using GalaSoft.MvvmLight.Command;
	using GalaSoft.MvvmLight.Helpers;
	using Xamarin.Forms.Internals;

	public class SelectWishListPopupViewModel : PopUpPageBaseViewModel {

		private readonly IWishListService _wishListService;

		private WishListModel? _selectedItem;

		private TapCommand<WishListsItemViewModel>? _select;

		private TapCommand? _create;
		private WeakAction<WishListModel?>? _exitAction { get; set; }

		public ObservableRangeCollection<WishListsItemViewModel> Lists { get; }

		public SelectWishListPopupViewModel(
			IEnumerable<WishListModel>? wishLists,
			IWishListService wishListService,
			WeakAction<WishListModel?>? exitAction) {
			_wishListService = wishListService;

			_selectedItem = default;

			_exitAction = exitAction;

			Lists = new ObservableRangeCollection<WishListsItemViewModel>();
			if (wishLists != default) {
				Lists.AddRange(wishLists?.Select(x => new WishListsItemViewModel(x, null, null))
					.ToList());
			}
		}


		public TapCommand<WishListsItemViewModel> Select =>
			_select
			??= new TapCommand<WishListsItemViewModel>(
				async item => {
					// The choice is only recorded here; it reaches the caller later, through
					// WhenLeave.
					_selectedItem = item.Model;
					await App.AppShell.PopUp.PopAsync().ConfigureAwait(false);
				});

		public TapCommand Create =>
			_create
			??= new TapCommand(
				async () => {
					var response = await WishListDialogHelper
						.CreateListAsync(_wishListService)
						.ConfigureAwait(false);

					if (response != default) {
						var itemViewModel = new WishListsItemViewModel(response, null, null);
						// The index is worked out on a copy, so Lists changes only once, by the
						// insert below.
						var sorted = Lists.ToList();
						if (!sorted.Contains(itemViewModel)) {
							sorted.Add(itemViewModel);
						}

						var compare = StringComparer.Create(CultureInfo.CurrentCulture, true);

						// Titles are ordered ignoring case under the current culture. For example,
						// with "apple" and "Cherry" shown and "banana" created, the index is 1.
						var index = sorted.OrderBy(x => x.Title, compare)
							.IndexOf(itemViewModel);
						Dispatcher.RunOnUiThread(() => { Lists.Insert(index, itemViewModel); });
					}
				});

		protected override void WhenAppearingAnimationEnd() {
			base.WhenAppearingAnimationEnd();
			Dispatcher.RunOnUiThread(() => {
				// The busy state is cleared only after the appear animation ends.
				IsBusy = false;
				IsLoaded = true;
			});
		}

		protected override void WhenLeave() {
			// If nothing was selected, the action receives null.
			_exitAction?.ExecuteWithObject(_selectedItem);
			// Clearing the action stops a later leave from calling it again.
			_exitAction = default;

			base.WhenLeave();
		}

	}

}
