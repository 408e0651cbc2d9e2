/*
 * The view model behind an account-creation page: it prefills name and email from the stored
 * sign-in identity, loads the current market's stores, and sends a new customer record to the
 * customer service. Entering the page executes Refresh, and RefreshAsync fetches the identity and
 * stores before applying them on the UI thread. The base form supplies the name, email, phone and
 * zip fields, and this page adds a terms checkbox, an age checkbox and a store picker. On a
 * non-null create result the customer is saved to settings, a sign-up event is tracked, and the
 * app leaves onboarding or pops to the root page.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Enums;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Features.Profile.Pages.EditProfile;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Identity;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Flurl.Http;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile
{
	[XamlFilePath("Features\\Profile\\CreateAccountView.xaml")]
	public partial class CreateAccountView : BaseContentPage<CreateAccountViewModel>
	{
	}

	/// <summary>
	/// Maps the "identityprovider" navigation query parameter onto IdentityProvider, which
	/// RefreshAsync checks to decide whether blank name parts get FallbackName.
	/// </summary>
	[Xamarin.Forms.QueryProperty("IdentityProvider", "identityprovider")]
	public class CreateAccountViewModel : EditProfileFormViewModelBase
	{
		private readonly ICustomerService _customerService;
		private readonly IStoreService _storeService;
		private const string FallbackName = "[Unknown]";

		public CreateAccountViewModel(
			ICustomerService customerService,
			IStoreService storeService) : base(customerService)
		{
			this._customerService = customerService;
			this._storeService = storeService;

			this.Title = AppResources.ProfileView_Header_CreateAccount;
			this.Stores = new ObservableRangeCollection<StoreModel>();
		}

		public string IdentityProvider { get; set; }

		public string BrasaviaImage =>
			AssetsHelper.GetMyBrasaviaBlueInlineImage(Settings.SelectedLanguageCode);

		public double BrasaviaImageWidth =>
			AssetsHelper.GetMyBrasaviaBlueInlineImageWidth(Settings.SelectedLanguageCode);

		/// <summary>
		/// Both boxes must be ticked: with AcceptTerms true and Over16 false this is true, so the
		/// page counts as invalid.
		/// </summary>
		public override bool PageSpecificIsInvalid => !AcceptTerms || !Over16;

		#region Fields

		private StoreModel _selectedStore;

		private bool _acceptTerms;
		private bool _over16;

		#endregion

		#region Properties

		#region Buttons

		private RelayCommand _acceptTermsCommand;

		private RelayCommand _over16Command;

		private TapCommand _openPrivacyPolicy;

		private TapCommand _registerCustomer;

		public ObservableRangeCollection<StoreModel> Stores { get; set; }

		public StoreModel SelectedStore
		{
			get
			{
				return this._selectedStore;
			}

			set
			{
				Set(ref _selectedStore, value);
			}
		}

		public bool AcceptTerms
		{
			get { return this._acceptTerms; }
			set
			{
				this.Set(ref _acceptTerms, value);
				// Validate runs after every change so validity follows the checkbox at once,
				// including toggles from AcceptTermsCommand.
				Validate();
			}
		}

		public bool Over16
		{
			get { return this._over16; }
			set
			{
				this.Set(ref _over16, value);
				Validate();
			}
		}

		public RelayCommand AcceptTermsCommand
		{
			get
			{
				// Created on first access and cached; it toggles through the property so Validate
				// also runs.
				return this._acceptTermsCommand ?? (this._acceptTermsCommand = new RelayCommand(() =>
						{
							this.AcceptTerms = !this.AcceptTerms;
						}
						));
			}
		}

		public RelayCommand Over16Command
		{
			get
			{
				return this._over16Command ?? (this._over16Command = new RelayCommand(() =>
						{
							this.Over16 = !this.Over16;
						}
					));
			}
		}

		public TapCommand OpenPrivacyPolicy
		{
			get
			{
				return this._openPrivacyPolicy ?? (this._openPrivacyPolicy = new TapCommand(async () =>
				{
					var link =
						Localizer.GetString("CreateAccountView_PrivacyPolicyLink", true);

					// A missing or empty localized link opens nothing.
					if (string.IsNullOrEmpty(link))
						return;

					await Browser.OpenAsync(link, new BrowserLaunchOptions
					{
						LaunchMode = BrowserLaunchMode.SystemPreferred
					});
				}));
			}
		}

		public TapCommand RegisterCustomer
		{
			get
			{
				return this._registerCustomer ?? (this._registerCustomer = new TapCommand(async () =>
						{
							try
							{
								// Validate runs first so IsValid reflects the current field and
								// checkbox values.
								this.Validate();

								// Stops a second tap while a request is in flight, and stops taps
								// before the page has loaded.
								if (IsBusy || !IsLoaded)
								{
									return;
								}

								if (!IsValid)
								{
									return;
								}

								Dispatcher.RunOnUiThread(() =>
								{
									this.IsBusy = true;
								});

								// The customer id is generated here; DefaultStoreId is 0 when no
								// store is selected, and both dates use local time.
								var customer = new BrasaviaCustomerModel
								{
									CustomerId = Guid.NewGuid(),
									CreatedDate = DateTime.Now,
									Email = this.Email,
									MarketId = Settings.SelectedMarket,
									IsDeleted = false,
									FirstName = this.FirstName,
									LastName = this.LastName,
									ZipCode = this.ZipCode,
									PhoneNumber = this.Phone,
									DefaultStoreId = SelectedStore?.Id ?? 0,
									TermsAcceptDate = DateTime.Now
								};

								// The identity is read only to report the sign-in method in the
								// analytics event.
								var identity = await Settings.GetIdentityAsync().ConfigureAwait(false);

								// ConfigureAwait(false) lets the continuation run off the UI
								// thread, which is why IsBusy and navigation below go through
								// Dispatcher.RunOnUiThread.
								var result = await _customerService.CreateBrasaviaCustomerAsync(customer, CancellationToken.None).ConfigureAwait(false);

								if (result != null)
								{
									// update settings
									await Settings.SetCustomerAsync(result).ConfigureAwait(false);

									ViewModelLocator.Analytics.TrackEvent(
										new AnalyticsEvent(AnalyticsEventName.SignUp)
										{
											{ AnalyticsParameter.Method, identity.IdentityProvider },
										});

									Dispatcher.RunOnUiThread(async () =>
									{
										IsBusy = false;

										if (App.AppShell.InBoarding)
										{
											await App.AppShell.LeaveBoardingAsync().ConfigureAwait(false);
										}
										else
										{
											await App.AppShell.Navigation.PopToRootAsync(true);
										}
									});
								}
								else
								{
									// A null result leaves the user on the page with busy cleared
									// and no message shown.
									Dispatcher.RunOnUiThread(() =>
									{
										IsBusy = false;
									});
								}
							}
							catch (FlurlHttpException)
							{
								ShowWebServiceExceptionMessage();
							}
							catch (Exception e)
							{
								await App.ShowErrorAlertAsync(string.Empty, string.Empty);
								Logger.TrackError(e, false);
							}
							finally
							{
								// Runs on every exit, including the early returns and both catch
								// blocks.
								Dispatcher.RunOnUiThread(() =>
								{
									this.IsBusy = false;
								});
							}
						}
					)
				);
			}
		}
		#endregion

		#endregion

		#region Public

		public override bool ShowName => true;
		public override bool ShowEmail => true;
		public override bool ShowPhone => true;
		public override bool ShowZipCode => true;

		protected override void WhenEnter()
		{
			// Each time the page is entered, the base Refresh command runs again.
			this.Refresh.Execute(null);
		}

		#endregion

		#region Protected

		protected override async Task RefreshAsync(object parameter)
		{
			var identity = await Settings.GetIdentityAsync();

			var name = identity.Name;
			var (firstName, lastName) = SplitName(name);
			var email = identity.Email;

			IEnumerable<StoreModel> stores;
			try
			{
				// On a network error the service message is shown and nothing is applied, so
				// fields keep their previous values.
				stores = await _storeService.GetStoresAsync(Settings.SelectedMarket, Settings.SelectedLanguageCode, CancellationToken.None).ConfigureAwait(false);
			}
			catch (FlurlHttpException)
			{
				ShowWebServiceExceptionMessage();
				return;
			}

			var storeList = stores.ToList();
			// Preselects the store whose Id matches the stored one; null if none matches or no
			// store is stored.
			var selectedStore = storeList.FirstOrDefault(s => s.Id == Settings.SelectedStore?.Id);

			Dispatcher.RunOnUiThread(() =>
			{
				// Only Apple, Facebook or Google sign-ins replace a blank part with "[Unknown]";
				// other providers keep it blank.
				if (IdentityProviderType.IsAppleOrFacebookOrGoogle(this.IdentityProvider))
				{
					this.FirstName = string.IsNullOrWhiteSpace(firstName) ? FallbackName : firstName;
					this.LastName = string.IsNullOrWhiteSpace(lastName) ? FallbackName : lastName;
				}
				else
				{
					this.FirstName = firstName;
					this.LastName = lastName;
				}

				this.Email = email;

				this.RaisePropertyChanged(() => this.ShowName);
				this.RaisePropertyChanged(() => this.ShowEmail);

				Stores.ClearAndAdd(storeList);
				SelectedStore = selectedStore;
			});
		}

		/// <summary>
		/// Splits a display name into first and last. "Doe, Jane" gives ("Jane", "Doe"); "Jane Mary
		/// Doe" gives ("Jane", "Doe"), dropping the middle; "Jane" gives ("Jane", ""); null gives
		/// (null, "").
		/// </summary>
		private static (string firstName, string lastName) SplitName(string name)
		{
			// The comma form is reached only if a space is present, so "Doe,Jane" returns
			// ("Doe,Jane", "").
			if (name == null || !name.Contains(" "))
			{
				return (name, string.Empty);
			}

			if (name.Contains(","))
			{
				var split = name.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

				return (split.LastOrDefault()?.Trim(), split.FirstOrDefault()?.Trim());
			}

			var splitEmpty = name.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);

			return (splitEmpty.FirstOrDefault()?.Trim(), splitEmpty.LastOrDefault()?.Trim());
		}

		#endregion

		#region Private

		/// <summary>
		/// Leaving the page takes no action.
		/// </summary>
		protected override void WhenLeave()
		{
		}
		#endregion
	}
}
