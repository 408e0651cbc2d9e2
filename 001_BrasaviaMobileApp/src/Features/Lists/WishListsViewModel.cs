/*
 * Shows the signed-in or anonymous customer's wish lists as a pickable list, reloading them each
 * time the view is entered and supporting create, rename and remove. RefreshAsync fetches the
 * customer and the lists off the UI thread and builds item view models that call back into
 * EditItemAsync and RemoveItemAsync. It then swaps those items into Items on the UI thread. When a
 * WishListModel arrives as the refresh parameter, it is treated as a freshly created list: it is
 * merged into the results and announced with a confirmation message, which WhenLeave clears.
 */
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.List;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Features.Lists.Dialog;
using GalaSoft.MvvmLight.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Lists
{
#pragma warning disable CS0618 // Type or member is obsolete
	public class WishListsViewModel : PickableListViewmodel<WishListsItemViewModel>
	{
		#region - Fields and properties -

		#region Fields

		#region Services
		private readonly IWishListService _wishListService;
		#endregion

		#region Other fields
		private bool _isLoggedIn;
		private TapCommand<WishListsItemViewModel> _selectedItem;
		private TapCommand _create;
		private TapCommand _readMoreAboutMyBrasavia;

		#endregion

		#endregion

		#region Properties

		#region Bindable
		public bool IsLoggedIn
		{
			get => _isLoggedIn;
			set
			{
				Set(ref _isLoggedIn, value);
				// IsNotLoggedIn is computed from IsLoggedIn, so bindings only see its change if it
				// is raised here.
				RaisePropertyChanged(() => IsNotLoggedIn);
			}
		}

		public bool IsNotLoggedIn => !IsLoggedIn;

		/// <summary>
		/// HasItems is computed, so every path that changes Items raises its change by hand.
		/// </summary>
		public bool HasItems => Items != null && Items.Any();

		protected override string DeleteActionQuestionText => AppResources.WishListsView_RemoveListQuestion;

		#region Localizable
		public string WishListsView_CreateNewList => AppResources.WishListsView_CreateNewList;
		public string WishListsView_LogInToMyBrasavia => AppResources.WishListsView_LogInToMyBrasavia;
		public string MyBrasaviaImage => AssetsHelper.GetMyBrasaviaBlueInlineImage(Settings.SelectedLanguageCode);
		public string BrasaviaImage => MyBrasaviaImage;
		#endregion

		#region Commands
		/// <summary>
		/// The command is built on first access and cached; it navigates using the tapped item's
		/// list id and title.
		/// </summary>
		public TapCommand<WishListsItemViewModel> SelectedItem => _selectedItem ??
			(_selectedItem = new TapCommand<WishListsItemViewModel>(async (itemViewModel) =>
			{
				await NavigationHelper.NavigateToWishListAsync(itemViewModel.ListId, itemViewModel.Title).ConfigureAwait(false);
			}));

		public TapCommand Create => _create ??
			(_create = new TapCommand(async () =>
			{
				try
				{
					WishListModel result = await WishListDialogHelper.CreateListAsync(_wishListService).ConfigureAwait(false);
					// A null result means no list was created, so nothing is refreshed or tracked.
					if (result != null)
					{
						// The created model is passed along so RefreshAsync can merge it and show
						// the confirmation.
						await InternalRefreshAsync(result).ConfigureAwait(false);

						Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
						{
							{AnalyticsParameter.ItemId, "create_list"},
							{AnalyticsParameter.ContentType, "lists"}
						});
					}
				}
				catch (Exception ex)
				{
					// Any failure during creation or refresh ends here and shows a generic alert
					// before the exception is logged.
					await App.ShowErrorAlertAsync(string.Empty, string.Empty);
					Logger.TrackError(ex);
				}
			}));

		public TapCommand ReadMoreAboutMyBrasavia => _readMoreAboutMyBrasavia ??
			(_readMoreAboutMyBrasavia = new TapCommand(async () =>
			{
				await App.OpenBrowserAsync(Localizer.GetString("MyBrasaviaUrl"));
			}));
		#endregion

		#endregion

		#endregion

		#endregion

		#region - Ctor -

		public WishListsViewModel(IWishListService wishListService)
		{
			this._wishListService = wishListService;

			Title = AppResources.WishListsView_Title;
		}

		#endregion

		#region - Overrides -

		/// <summary>
		/// Rows carry no on/off state, so this always reports false.
		/// </summary>
		public override bool GetItemState(int rowIndex)
		{
			return false;
		}

		public override bool HasItemStateSupport(int rowIndex)
		{
			return false;
		}

		/// <summary>
		/// Edit and delete are offered only for rows that resolve to an item.
		/// </summary>
		public override bool HasItemEditSupport(int rowIndex)
		{
			return GetItemByIndex(rowIndex) != null;
		}

		public override bool HasItemDeleteSupport(int rowIndex)
		{
			return GetItemByIndex(rowIndex) != null;
		}

		protected override async Task RefreshAsync(object parameter)
		{
			BrasaviaCustomerModel customer = await Settings.GetCustomerAsync().ConfigureAwait(false);
			// A missing customer means logged out; the service is then asked for lists with a null
			// customer id.
			bool loggedIn = customer != null;

			// This runs after ConfigureAwait(false), so bound properties are set back on the UI
			// thread.
			Dispatcher.RunOnUiThread(() =>
			{
				IsLoggedIn = loggedIn;
			});

			string confirmationMessage = null;
			IEnumerable<WishListModel> lists = await _wishListService.GetListsByCustomerIdAsync(customer?.CustomerId, System.Threading.CancellationToken.None).ConfigureAwait(false);
			WishListModel newlyAddedWishListModel = parameter as WishListModel;
			// The merge happens only for a non-local new list whose name, compared
			// case-sensitively, is absent from the fetched lists. For example, if the fetch
			// returns "Gifts" and "Trips" and the new list is "books", it is added. Local lists
			// then come first, because descending order on a bool puts true first, followed by
			// "books", "Gifts" and "Trips" by name, ignoring case in the current culture.
			if (newlyAddedWishListModel != null && !newlyAddedWishListModel.IsLocal && !lists.Any(x => x.Name.Equals(newlyAddedWishListModel.Name)))
			{
				List<WishListModel> wishLists = lists.ToList();
				if (!wishLists.Contains(newlyAddedWishListModel))
				{
					wishLists.Add(newlyAddedWishListModel);
				}

				var comparer = StringComparer.Create(CultureInfo.CurrentCulture, true);
				lists = wishLists.OrderByDescending(x => x.IsLocal).ThenBy(x => x.Name, comparer);
			}

			// A list just created is announced whether or not the fetch already returned it.
			if (newlyAddedWishListModel != null && !newlyAddedWishListModel.IsLocal)
			{
				confirmationMessage = newlyAddedWishListModel.Name.ToUpperInvariant() + " " + AppResources.WishlistsView_CreateNewList_ConfirmationMessage.ToLowerInvariant();
			}

			// The WeakFunc wrappers let each row call EditItemAsync and RemoveItemAsync without
			// holding a strong reference to this view model.
			List<WishListsItemViewModel> viewModels = lists.Select(x => new WishListsItemViewModel(x, new WeakFunc<WishListsItemViewModel, Task>(EditItemAsync), new WeakFunc<WishListsItemViewModel, Task>(RemoveItemAsync))).ToList();

			Dispatcher.RunOnUiThread(() =>
			{
				// An earlier message is left in place when there is nothing new to announce.
				if (!string.IsNullOrEmpty(confirmationMessage))
				{
					ConfirmationMessage = confirmationMessage;
				}

				Items.ClearAndAdd(viewModels);
				RaisePropertyChanged(() => HasItems);
			});
		}

		protected override async Task EditItemAsync(WishListsItemViewModel itemViewModel)
		{
			if (itemViewModel == null)
			{
				return;
			}
			// The prompt is prefilled with the current title; on cancel, the result is not a
			// usable name.
			string rx = await App.Current.MainPage.DisplayPromptAsync(AppResources.WishListView_Rename, AppResources.WishListView_Rename_Message, AppResources.Alert_OK, AppResources.Alert_Cancel, itemViewModel.Title).ConfigureAwait(false);
			string newName = rx;

			// Blank or unchanged names return early, with no service call.
			if (string.IsNullOrWhiteSpace(newName) || newName.Equals(itemViewModel.Title))
			{
				return;
			}

			await _wishListService.RenameListAsync(itemViewModel.ListId, newName, System.Threading.CancellationToken.None).ConfigureAwait(false);

			Dispatcher.RunOnUiThread(() =>
			{
				// The model is renamed in place, and a fresh row view model replaces the old one
				// at the same index so the list redraws that row.
				WishListModel model = itemViewModel.Model;
				model.Name = newName;
				WishListsItemViewModel newItem = new WishListsItemViewModel(model, new WeakFunc<WishListsItemViewModel, Task>(EditItemAsync), new WeakFunc<WishListsItemViewModel, Task>(RemoveItemAsync));

				int index = Items.IndexOf(itemViewModel);

				Items.RemoveAt(index);
				Items.Insert(index, newItem);
				Items.HandleListItem(Items);
			});
		}

		protected override async Task RemoveItemAsync(WishListsItemViewModel itemViewModel)
		{
			if (itemViewModel == null)
			{
				return;
			}

			// The row leaves the UI before the service call is made, so the list shrinks at once.
			Dispatcher.RunOnUiThread(() =>
			{
				Items.Remove(itemViewModel);
				Items.HandleListItem(Items);
				RaisePropertyChanged(() => HasItems);
			});

			await _wishListService.RemoveListAsync(itemViewModel.ListId, System.Threading.CancellationToken.None).ConfigureAwait(false);
			Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
			{
				{AnalyticsParameter.ItemId, "remove_list"},
				{AnalyticsParameter.ContentType, "lists"}
			});
		}

		protected override void WhenEnter()
		{
			// Entering the view always triggers a full reload with no parameter, so no
			// confirmation message is produced.
			Refresh.Execute(null);
		}

		protected override void WhenLeave()
		{
			Dispatcher.RunOnUiThread(() =>
			{
				ConfirmationMessage = null;
			});
		}

		protected override void LanguageChanged()
		{
			// The title and localized labels are re-read for the new language; the image is raised
			// on the UI thread, and the base handler runs last.
			Title = AppResources.WishListsView_Title;

			RaisePropertyChanged(() => WishListsView_CreateNewList);
			RaisePropertyChanged(() => WishListsView_LogInToMyBrasavia);

			Dispatcher.RunOnUiThread(() =>
			{
				RaisePropertyChanged(() => MyBrasaviaImage);
			});

			base.LanguageChanged();
		}
		#endregion
	}
#pragma warning restore CS0618 // Type or member is obsolete
}
