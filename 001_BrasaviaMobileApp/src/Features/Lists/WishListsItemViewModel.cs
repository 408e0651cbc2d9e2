/*
 * Presents one wish list as a row item with its title, a count of articles, and, on Android, an
 * action sheet offering rename or remove. The owner passes in the edit and delete callbacks as
 * weak functions, and either may be null. The command sends the chosen action to the matching
 * callback, asks for confirmation before a removal, and shows an error alert if a callback throws.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Lists.Dialog;
using GalaSoft.MvvmLight.Helpers;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Lists
{
	public class WishListsItemViewModel : ListItemMinimalBaseViewModel
	{
		private readonly WeakFunc<WishListsItemViewModel, Task> _edit;
		private readonly WeakFunc<WishListsItemViewModel, Task> _delete;
		private TapCommand<WishListsItemViewModel> _additionalActions;

		public WishListsItemViewModel(
			WishListModel model,
			WeakFunc<WishListsItemViewModel, Task> edit = null,
			WeakFunc<WishListsItemViewModel, Task> delete = null)
		{
			Model = model;
			_edit = edit;
			_delete = delete;
		}

		public Guid? ListId => Model.ListId;

		public string Title => Model.Name;

		public string Description
		{
			get
			{
				var article = 0;
				// Sums each item's Quantity rather than counting items, so one item of quantity 3
				// gives "3" with the plural word, and an empty list gives 0, also plural.
				foreach (var item in Model.Items)
				{
					article += item.Quantity;
				}

				// Only a total of exactly 1 takes the singular resource.
				var articleString = article == 1
					? AppResources.Common_Article
					: AppResources.Common_Articles;

				return $"{article} {articleString.ToLowerInvariant()}";
			}
		}

		public WishListModel Model { get; }

		/// <summary>
		/// False off Android, and also false when neither callback was supplied.
		/// </summary>
		public bool ShowAdditionalActions => Device.RuntimePlatform == Device.Android && (_edit != null || _delete != null);

		/// <summary>
		/// Built on first read and cached in the field, so later reads return the same command.
		/// </summary>
		public TapCommand<WishListsItemViewModel> AdditionalActions => _additionalActions ?? (
			_additionalActions = new TapCommand<WishListsItemViewModel>(async itemViewModel =>
			{
				if (itemViewModel == null)
				{
					return;
				}

				var editActionString = AppResources.WishListView_Rename;
				var deleteActionString = AppResources.Common_Remove;

				var result = await Application.Current.MainPage.DisplayCustomActionSheet(itemViewModel.Title,
					AppResources.Alert_Cancel, null, editActionString, deleteActionString);

				if (result == editActionString)
				{
					try
					{
						// A null callback falls back to a completed task, so the await does
						// nothing.
						await (_edit?.Execute(itemViewModel) ?? Task.CompletedTask);
					}
					catch (Exception)
					{
						// The service has logged the failure; the user is told, as when a list is created.
						await App.ShowErrorAlertAsync(string.Empty, string.Empty);
					}
				}
				else if (result == deleteActionString)
				{
					// Returns without calling the delete callback unless the user confirms.
					var isConfirmed = await WishListDialogHelper.DisplayRemoveListActionSheet();

					if (!isConfirmed)
					{
						return;
					}

					try
					{
						await (_delete?.Execute(itemViewModel) ?? Task.CompletedTask);
					}
					catch (Exception)
					{
						await App.ShowErrorAlertAsync(string.Empty, string.Empty);
					}
				}
			}, false));
	}
}
