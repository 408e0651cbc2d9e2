/*
 * Supplies one home-screen tile per StartPageTileTypeEnum value. The constructor fixes the tile
 * type, and Title, Description and Image each switch on it to produce display text and an embedded
 * SVG resource name, returning an empty string for any type they don't list. Reading the Store
 * description also starts a background refresh of today's opening hours, which writes back to
 * Settings when they have changed. A tap goes through the lazily built Select command into
 * ExecuteTile, which runs on the UI thread, navigates or opens a popup, and records an analytics
 * event.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Business.Startup.AppAreas;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Login;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Features.Profile.Controls;
using Flurl.Http;

namespace Brasavia.Mobile.App.Features.Home
{
    public class HomeTileViewModel : ListItemMinimalBaseViewModel
    {
        public HomeTileViewModel(StartPageTileTypeEnum tileType)
        {
            TileType = tileType;
        }

        public StartPageTileTypeEnum TileType { get; }

        /// <summary>
        /// Id is the enum member name, so a Store tile has the Id "Store".
        /// </summary>
        public string Id => TileType.ToString();
        
		public string Title
		{
			get
			{
				switch (TileType)
				{
					case StartPageTileTypeEnum.Store:
						// Once a store is selected its name replaces the generic label; a null
						// store or a null name falls back to the resource text.
						return Settings.SelectedStore?.Name ?? AppResources.AppAreas_Store;
					case StartPageTileTypeEnum.Cars:
						return AppResources.AppAreas_Car;
					case StartPageTileTypeEnum.Receipts:
						return AppResources.AppAreas_Receipts;
					case StartPageTileTypeEnum.WishLists:
						return AppResources.AppAreas_MyLists;
					case StartPageTileTypeEnum.FindParts:
						return AppResources.AppAreas_FindParts;
					case StartPageTileTypeEnum.DiscountCode:
						return AppResources.AppAreas_DiscountCode;
					case StartPageTileTypeEnum.Discover:
						return AppResources.AppAreas_Discover;
					default:
						return string.Empty;
				}
			}
		}

		public string Description
		{
			get
			{
				switch (TileType)
				{
					case StartPageTileTypeEnum.Store:
						var store = Settings.SelectedStore;
						if (store == null)
							return AppResources.AppAreas_Store_Description;

                        // The refresh is fire-and-forget: the getter returns the cached hours at
                        // once, and nothing in this class raises a change notification afterwards,
                        // so new hours only show on a later read of Description. Every read with a
                        // store selected starts another request.
                        Task.Run(async () =>
						{
                            try
                            { 
								var storeDetails = await ViewModelLocator.StoreService.GetAppContentStoreAsync(store.Id, Settings.SelectedMarket, Settings.SelectedLanguageCode).ConfigureAwait(false);
								// Settings.SelectedStore is reassigned only when the fetched hours
								// differ from the cached ones.
								if (storeDetails.OpeningHoursToday != store.OpeningHoursToday)
								{
									store.OpeningHoursToday = storeDetails.OpeningHoursToday;
									Settings.SelectedStore = store;
								}
							}
							catch (FlurlHttpException)
                            {
								await App.ShowWebServiceExceptionMessage();
							}
                            catch (Exception ex)
                            {
								Logger.TrackError(ex);
							}
                        });

						// The label and the hours are joined by a colon and a line break, so the
						// hours appear on their own second line.
						return AppResources.AppAreas_Store_OpenDescription + ":\n" + store.OpeningHoursToday;
					case StartPageTileTypeEnum.Cars:
						return AppResources.AppAreas_CarDescription;
					case StartPageTileTypeEnum.Receipts:
						return AppResources.AppAreas_Receipts_Description;
					case StartPageTileTypeEnum.WishLists:
						return AppResources.AppAreas_MyListsDescription;
					case StartPageTileTypeEnum.FindParts:
						return AppResources.AppAreas_FindPartsDescription;
					case StartPageTileTypeEnum.DiscountCode:
						return AppResources.AppAreas_DiscountCode_Description;
					case StartPageTileTypeEnum.Discover:
						return AppResources.AppAreas_Discover_Description;
					default:
						return string.Empty;
				}
			}
		}
		
		public string Image
		{
			get
			{
				switch (TileType)
				{
					case StartPageTileTypeEnum.Store:
						return "Graphics.Dashboard__store.svg";
					case StartPageTileTypeEnum.Cars:
						return "Graphics.Dashboard__my-cars.svg";
					case StartPageTileTypeEnum.Receipts:
						return "Graphics.Dashboard__receipt.svg";
					case StartPageTileTypeEnum.WishLists:
						return "Graphics.Dashboard__list.svg";
					case StartPageTileTypeEnum.FindParts:
                        // The find-parts image is chosen per market rather than being one fixed
                        // file.
                        return GetLicensePlateNoImage();
					case StartPageTileTypeEnum.DiscountCode:
						return "Graphics.Dashboard__qrcode.svg";
					case StartPageTileTypeEnum.Discover:
						return "Graphics.Dashboard__Discover.svg";
					default:
						return string.Empty;
				}
			}
		}

		private TapCommand _select;
		/// <summary>
		/// The command is created on first access and then reused, and it captures this tile's
		/// TileType.
		/// </summary>
		public TapCommand Select => _select ?? (_select = new TapCommand(() => ExecuteTile(TileType)));

		private string GetLicensePlateNoImage()
        {
			var countryCode = MarketLanguageService.GetCountryCodeForMarket(Settings.SelectedMarket);
			// The country code is upper-cased into the file name; for example, a code "se" gives
			// "Graphics.Dashboard__find-parts--SE.svg".
			return $"Graphics.Dashboard__find-parts--{countryCode.ToUpper()}.svg";
		}

		private void ExecuteTile(StartPageTileTypeEnum areaType)
		{
			// Each branch handles one tile type, and a type with no branch does nothing on tap.
			Dispatcher.RunOnUiThread(async () =>
			{
				if (areaType == StartPageTileTypeEnum.Store)
				{
					// With no store selected, the tap leads to store selection; otherwise it opens
					// the selected store's page.
					await NavigationHelper.NavigateToAsync(Settings.SelectedStore == null
						 ? NavigationHelper.SelectStoreUrl
						 : NavigationHelper.MyStoreUrl ).ConfigureAwait(false);

					// For the navigating tiles, the event is tracked after navigation completes.
					// ItemId names the tile and ContentType "home" marks where the tap came from.
					ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
					{
						{ AnalyticsParameter.ItemId, "store" }, { AnalyticsParameter.ContentType, "home" }
					});
				}
				else if (areaType == StartPageTileTypeEnum.Cars)
				{
					await NavigationHelper.NavigateToAsync(NavigationHelper.CarsUrl).ConfigureAwait(false);
					ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
					{
						{ AnalyticsParameter.ItemId, "cars" }, { AnalyticsParameter.ContentType, "home" }
					});
				}
				else if (areaType == StartPageTileTypeEnum.Receipts)
				{
					await NavigationHelper.NavigateToAsync(NavigationHelper.ReceiptsUrl).ConfigureAwait(false);
					ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
					{
						{ AnalyticsParameter.ItemId, "receipts" }, { AnalyticsParameter.ContentType, "home" }
					});
				}
				else if (areaType == StartPageTileTypeEnum.WishLists)
				{
					await NavigationHelper.NavigateToAsync(NavigationHelper.WishListsFullsUrl).ConfigureAwait(false);
					ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
					{
						{ AnalyticsParameter.ItemId, "wishlists" }, { AnalyticsParameter.ContentType, "home" }
					});
				}
				else if (areaType == StartPageTileTypeEnum.FindParts)
				{
					await NavigationHelper.NavigateToAsync(NavigationHelper.LorderenSelectCarUrl).ConfigureAwait(false);
					ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
					{
						{ AnalyticsParameter.ItemId, "lorderen" }, { AnalyticsParameter.ContentType, "home" }
					});
				}
				else if (areaType == StartPageTileTypeEnum.DiscountCode)
				{
					// Here the event is tracked before the customer lookup, so the tap is recorded
					// whether or not a customer is found.
					ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
					{
						{ AnalyticsParameter.ItemId, "discount" }, { AnalyticsParameter.ContentType, "home" }
					});

					var customer = await Settings.GetCustomerAsync();
					// A null customer leads to a popup asking the user to log in instead of the QR
					// code.
					if (customer == null)
					{
						var popup = new LoginToEnablePopup()
						{
							Description = AppResources.LoginToViewDiscountCodeView_Description,
							BindingContext = new PopUpPageBaseViewModel()
						};

						await App.AppShell.PopUp.PushAsync(popup).ConfigureAwait(false);
					}
					else
                    {
						// The QR popup is built from the customer that was just fetched.
						var popup = new QRCodePopupView()
						{
							BindingContext = new QRCodePopupViewModel(customer)
						};

						await App.AppShell.PopUp.PushAsync(popup).ConfigureAwait(false);
					}
				}
				else if (areaType == StartPageTileTypeEnum.Discover)
				{
					await NavigationHelper.NavigateToAsync(NavigationHelper.DiscoverUrl).ConfigureAwait(false);
					ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
					{
						{ AnalyticsParameter.ItemId, "discover" }, { AnalyticsParameter.ContentType, "home" }
					});
				}
			});
		}
    }
}
