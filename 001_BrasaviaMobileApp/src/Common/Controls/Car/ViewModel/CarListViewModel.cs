/*
 * Loads the user's cached cars into a list of item view models and exposes a tap command that
 * opens a car's page. RefreshAsync reads the cache off the UI thread, then switches to the UI
 * thread to update HasData and Items together. The optional warning callback is handed to each
 * item and is also used when a tapped car cannot be opened.
 */
using Brasavia.Mobile.App.Common.Controls.Car.Controls;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using GalaSoft.MvvmLight.Helpers;
using System.Linq;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Common.Controls.Car.ViewModel
{
	public class CarListViewModel : BaseViewModel
	{
		private readonly IUserAccountCache _userAccountCache;
		/// <summary>
		/// Stays null when the single-argument constructor is used. Every call goes through ?. so
		/// no warning is shown in that case.
		/// </summary>
		private WeakAction<string> _onWarning;

		public CarListViewModel(IUserAccountCache userAccountCache, WeakAction<string> onWarning) : this(userAccountCache)
		{
			_onWarning = onWarning;
		}

		public CarListViewModel(IUserAccountCache userAccountCache)
		{
			Items = new ObservableRangeCollection<CarItemViewModel>();
			_userAccountCache = userAccountCache;
		}

		public ObservableRangeCollection<CarItemViewModel> Items { get; }

		private bool _hasData;

		public bool HasData
		{
			get { return _hasData; }
			set { Set(ref _hasData, value); }
		}

		private TapCommand<CarItemViewModel> _navigateToCar;

		public TapCommand<CarItemViewModel> NavigateToCar => _navigateToCar ??
			(_navigateToCar = new TapCommand<CarItemViewModel>(async (car) =>
			{
				// Rejects a null item, a missing model, or a car from a market other than the
				// selected one with a no-result warning instead of navigating.
				if (car?.Model == null || car.Model.Market != Settings.SelectedMarket)
				{
					Dispatcher.RunOnUiThread(() => _onWarning?.Execute(AppResources.CarSelectorView_NoSearchResult));

					return;
				}

				await NavigationHelper.NavigateToCarPageAsync(car.Model).ConfigureAwait(false);
			}, false));

		protected override async Task RefreshAsync(object parameter)
		{
			var cache = await _userAccountCache.GetAsync($"{CarCacheItem.CacheKey}", CarCacheItem.Create).ConfigureAwait(false);
			var carItems = cache?.Cars;

			// A null or empty cache clears the list and sets HasData to false, so previously shown
			// cars disappear.
			if (carItems == null || !carItems.Any())
			{
				Dispatcher.RunOnUiThread(() =>
				{
					HasData = false;

					Items.Clear();
				});

				return;
			}

			// Select is deferred, so no item view model is created until viewModels is enumerated
			// inside the UI-thread callback.
			var viewModels = carItems.Select(x => new CarItemViewModel(x, _onWarning));

			Dispatcher.RunOnUiThread(() =>
			{
				HasData = true;

				Items.ClearAndAdd(viewModels);
			});
		}
	}
}
