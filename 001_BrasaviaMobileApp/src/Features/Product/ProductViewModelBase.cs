/*
 * Base view model for a product page, generic over the product model type T that its subclasses
 * show. A model reaches it either from the navigation cache (UseNavigationCacheAsync) or from the
 * product service (RefreshAsync), and UpdateModel copies it into every section view model.
 * RefreshAsync then loads documents, description, test data and single-article stock, and passes
 * the fetched product and documents to the DoRefreshAsync hook. WhenEnter and WhenLeave pair up:
 * one registers the messenger handlers, the store-picker callback and the wish-list cache refresh,
 * and the other unregisters them. Subclasses extend it through Preset, OnStoreChanged,
 * DoRefreshAsync and the virtual stock-update methods.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Cart;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Document;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Stock;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Messages;
using Brasavia.Mobile.App.Features.Product.Header;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Brasavia.Mobile.App.Features.Product.Messages;
using Brasavia.Mobile.App.Features.Product.Sections;
using Brasavia.Mobile.App.Styles;
using GalaSoft.MvvmLight.Helpers;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Product
{
	/// <summary>
	/// Shell navigation sets ProductId from the "productId" query parameter as a string, and
	/// RefreshAsync parses it.
	/// </summary>
	[QueryProperty(nameof(ProductId), "productId")]
	public abstract class ProductViewModelBase<T> : PageBaseViewModel where T : IProductModel, new()
	{
		private readonly IWishListService _wishListService;
		private readonly IProductService _productService;
		private readonly IDocumentService _documentService;
		/// <summary>
		/// Protected so that subclass overrides of the stock-update methods can pass it to
		/// UpdateStockHelper.
		/// </summary>
		protected readonly IStockService StockService;
		/// <summary>
		/// Both confirmation-message handlers share this source, so a new message cancels the
		/// previous timer; otherwise an older 5-second timer could clear a newer message early.
		/// </summary>
		private CancellationTokenSource _confirmationMessageCancellationTokenSource;

		/// <summary>
		/// Builds each section view model once; the sections live as long as this view model and
		/// are preset again on every UpdateModel call.
		/// </summary>
		protected ProductViewModelBase(IProductService productService, IProductImageService productImageService,
			IDocumentService documentService, IWishListService wishListService,
			ICartService cartService, IStockService stockService, ICustomerService customerService, IStoreService storeService)
		{
			_productService = productService;
			_documentService = documentService;
			_wishListService = wishListService;
			StockService = stockService;

			TopView = new ProductTopViewModel(productImageService);
			Share = new ShareViewModel();
			ProductInfoHeader = new ProductInfoHeaderSectionViewModel();
			StockAndStore = new ProductStockAndStoreViewModel(true, true);
			EnergyDeclaration = new EnergyDeclarationViewModel();
			AddToWishList = new AddToWishListViewModel(wishListService);
			AddToCart = new AddToCartViewModel(cartService);
			NotifyEmptyStock = new NotifyEmptyStockViewModel(customerService, storeService);
			DescriptionSection = new ProductDescriptionSectionViewModel();
			DocumentsSection = new DocumentsProductSectionViewModel(documentService);
			ChemicalInformation = new ChemicalInformationViewModel();
			IsTested = new IsTestedControlViewModel();
		}

		public ProductTopViewModel TopView { get; }
		public ShareViewModel Share { get; }

		public ProductInfoHeaderSectionViewModel ProductInfoHeader { get; }
		public ProductStockAndStoreViewModel StockAndStore { get; }
		public EnergyDeclarationViewModel EnergyDeclaration { get; }

		public AddToWishListViewModel AddToWishList { get; }
		public AddToCartViewModel AddToCart { get; }
		public NotifyEmptyStockViewModel NotifyEmptyStock { get; }

		public ProductDescriptionSectionViewModel DescriptionSection { get; }
		public DocumentsProductSectionViewModel DocumentsSection { get; }
		public ChemicalInformationViewModel ChemicalInformation { get; }

		public IsTestedControlViewModel IsTested { get; }

		public string ProductId { get; set; }
		/// <summary>
		/// Stays null until the cache or a refresh supplies a T; UpdateModel assigns it before its
		/// null check, so a null argument clears it.
		/// </summary>
		protected T Model;

		private bool _isAssemblyRequiredByPersonnel;
		public bool IsAssemblyRequiredByPersonnel
		{
			get => _isAssemblyRequiredByPersonnel;
			set => Set(ref _isAssemblyRequiredByPersonnel, value);
		}

		/// <summary>
		/// Only an explicit "false" in UsePreset skips the cached model; a missing or unparseable
		/// value counts as true. JSON that deserializes to null is skipped as well.
		/// </summary>
		protected override async Task UseNavigationCacheAsync(string cachedModelJson)
		{
			var model = JsonConvert.DeserializeObject<T>(cachedModelJson);
			if (!bool.TryParse(UsePreset, out var usePreset) || usePreset)
			{
				if (model is not null)
				{
					await UpdateModel(model).ConfigureAwait(false);
				}
			}
		}

		/// <summary>
		/// Sets Model and presets every section from it; both UseNavigationCacheAsync and
		/// RefreshAsync call it.
		/// </summary>
		private async Task UpdateModel(T model)
		{
			Model = model;
			if (Model is null)
				return;
			await TopView.Preset(Model.Images, Model.MainImageUrl).ConfigureAwait(false);
			Share.Preset(Model.Title, Model.WebsiteUrl, "product", Model.Id.ToString());

			ProductInfoHeader.Preset(Model);
			// Single-article products pass their article id and others pass null; IsPhasedOut is
			// read only when the model is a ProductModel and is false otherwise.
			StockAndStore.Preset(Model.Id.ToString(),
				model.IsSingleArticle ? model.FirstArticleChild : null,
				Model.IsNew,
				(Model as ProductModel)?.IsPhasedOut ?? false);

			// The store comes from the settings first and is then read back from the picker, so
			// the stock lookup below uses the store the picker resolved.
			StockAndStore.StorePicker.SetStore(Settings.SelectedStore);
			var storeId = StockAndStore.StorePicker.Value.Id;

			// A model without all-stores stock info, such as a cached one, leaves the stock
			// display unchanged.
			if (Model.AllStoresStockInfo is not null)
				StockAndStore.UpdateStockAndLocation(Model.AllStoresStockInfo.Cast<IStockModel>().ToList(),
					storeId);

			// Add to wishlist button is visible and set up only for non-variant products
			if (Model.IsSingleArticle) {
				AddToWishList.PreSet(Model.FirstArticleChild, Model.Title, "TEST");
				AddToCart.PreSet(model.FirstArticleChild, model.Title, "TEST", model.Discounts, true);
				// Relies on the stock indicator that was updated just above, so this has to run
				// after UpdateStockAndLocation.
				NotifyEmptyStock.PreSet(model.FirstArticleChild, model.Title,
					StockAndStore.StockIndicator.ShowError || StockAndStore.IsComingSoon);
				EnergyDeclaration.Preset(model.Badges, null);
			}
			// The subclass hook runs last, when every section has already been preset.
			Preset();
		}

		protected override void WhenEnter()
		{
			// The handler shows the text at once and starts a 5-second timer to clear it. For
			// example, with one message at 0 s and another at 3 s, the first timer is cancelled
			// and the second message stays until 8 s.
			Messenger.Register<AddedToWishListMessage>(this, x =>
			{
				if (x is null)
					return;
				_confirmationMessageCancellationTokenSource?.Cancel();
				_confirmationMessageCancellationTokenSource = new CancellationTokenSource();
				var cancellationToken = _confirmationMessageCancellationTokenSource.Token;

				Dispatcher.RunOnUiThread(() =>
				{
					ConfirmationMessage = x.Text;
				});

				Task.Run(async () =>
				{
					// Cancellation makes Task.Delay throw, which ends the task; the check below
					// covers a cancellation that arrives just after the delay has finished.
					await Task.Delay(TimeSpan.FromSeconds(5), cancellationToken);
					if (cancellationToken.IsCancellationRequested)
						return;
					Dispatcher.RunOnUiThread(() =>
					{
						ConfirmationMessage = null;
					});
				}, cancellationToken);
			});
			// Same pattern as the wish-list handler and the same token source, so either kind of
			// message replaces the other.
			Messenger.Register<NotifyEmptyStockMessage>(this, x =>
			{
				if (x is null)
					return;
				_confirmationMessageCancellationTokenSource?.Cancel();
				_confirmationMessageCancellationTokenSource = new CancellationTokenSource();
				var cancellationToken = _confirmationMessageCancellationTokenSource.Token;

				Dispatcher.RunOnUiThread(() =>
				{
					ConfirmationMessage = x.Text;
				});

				Task.Run(async () =>
				{
					await Task.Delay(TimeSpan.FromSeconds(5), cancellationToken);
					if (cancellationToken.IsCancellationRequested)
						return;
					Dispatcher.RunOnUiThread(() =>
					{
						ConfirmationMessage = null;
					});
				}, cancellationToken);
			});

			// The weak action keeps the picker from holding this view model alive;
			// WhenStoreChanged runs when the user picks a store.
			StockAndStore.StorePicker.WhenEnter(IsLoaded, new WeakAction(this, WhenStoreChanged));

			// Make sure the status bar has the right appearance
			ViewModelLocator.NativeUIService.ChangeStatusBar(false,
				true,
				StyleHelper.BrasaviaGreyLight2Color);

			// Only the first entry triggers a refresh; re-entering a loaded page keeps its data.
			if (!IsLoaded)
				Refresh.Execute(null);

			// Fire-and-forget: the wish-list cache is refreshed after 500 ms without blocking page
			// entry, and the task is not awaited.
			Task.Run(async () =>
			{
				await Task.Delay(500).ConfigureAwait(false);
				await _wishListService.UpdateListsCacheAsync().ConfigureAwait(false);
			});
		}

		protected override void WhenLeave() {
			Messenger.Unregister<AddedToWishListMessage>(this);
			Messenger.Unregister<NotifyEmptyStockMessage>(this);

			StockAndStore.StorePicker.WhenLeave();

			// Make sure the status bar has the right appearance
			ViewModelLocator.NativeUIService.ChangeStatusBar(false,
				false,
				StyleHelper.BrasaviaWhiteColor);

			// Fire-and-forget, matching the cache refresh in WhenEnter.
			Task.Run(async () => await _wishListService.InvalidateListsCacheAsync().ConfigureAwait(false));
		}

		/// <summary>
		/// The runs are sequential: product stock, article stock, the subclass hook, then a 100 ms
		/// wait before the empty-stock flag is recomputed from the indicator.
		/// CancellationToken.None means leaving the page does not stop it.
		/// </summary>
		private void WhenStoreChanged()
		{
			Task.Run(async () =>
			{
				var storeId = StockAndStore.StorePicker.Value.Id;
				var cancellationToken = CancellationToken.None;

				await UpdateStockForProductsAsync(storeId, cancellationToken).ConfigureAwait(false);
				await UpdateStockForArticlesAsync(storeId, cancellationToken).ConfigureAwait(false);
				await OnStoreChanged(storeId, cancellationToken).ConfigureAwait(false);
				await Task.Delay(100, cancellationToken).ConfigureAwait(false);
				NotifyEmptyStock.Refresh(Model.IsSingleArticle &&
				                         (StockAndStore.StockIndicator.ShowError ||
				                          StockAndStore.IsComingSoon));
			}, CancellationToken.None);
		}

		/// <summary>
		/// Hook that runs after both stock updates on a store change; empty by default.
		/// </summary>
		protected virtual Task OnStoreChanged(int storeId, CancellationToken cancellationToken)
		{
			return Task.CompletedTask;
		}

		/// <summary>
		/// Hook that runs at the end of UpdateModel; empty by default.
		/// </summary>
		protected virtual void Preset()
		{
		}

		/// <summary>
		/// Fetches the product, its article documents and single-article stock, updates the
		/// sections, then passes the results to DoRefreshAsync.
		/// </summary>
		protected override async Task RefreshAsync(object parameter)
		{
			var cancellationToken = CancellationToken.None;
			// A missing or zero ProductId (a preset page) falls back to the preset model's id.
			var productId = int.TryParse(ProductId, out var id) && id != 0 ? id : Model is null ? 0 : Model.Id;
			// Without a selected store, a fixed store id is used for the fetch.
			int storeId = Settings.SelectedStore?.Id ?? 92;

			// Example for the id above: ProductId "0" with a preset Model of Id 123 fetches 123;
			// "abc" with no Model fetches 0.
			ProductModelWithArticles model = await _productService.GetProductWithArticlesAsync(productId, Settings.SelectedMarket, Settings.SelectedLanguageCode, storeId, cancellationToken).ConfigureAwait(false);
			// An empty list, from a null model or no articles, skips the document service call.
			var articleIds = model?.Articles?.Select(x => x.ArticleId).ToList() ?? new List<string>();
			IEnumerable<DocumentModel> documents = articleIds.Any()
				? await _documentService.GetArticlesDocumentsAsync(articleIds, Settings.SelectedMarket, Settings.SelectedLanguageCode, cancellationToken).ConfigureAwait(false)
				: null;
			// From here documents is never null, so DoRefreshAsync always gets a sequence.
			documents ??= Enumerable.Empty<DocumentModel>();

			// If no article matches FirstArticleChild, IsAssemblyRequiredByPersonnel keeps its
			// previous value.
			var article = model?.Articles?.FirstOrDefault(x => x.ArticleId == model.FirstArticleChild);
			if (article != null)
				IsAssemblyRequiredByPersonnel = article.IsAssemblyRequiredByPersonnel;

			// A model that is not a T (a car part's page fetches a plain product) leaves the preset
			// model in place.
			if (model is T productModel)
				await UpdateModel(productModel).ConfigureAwait(false);

			// The Id is read after UpdateModel, so it reflects SetStore and not the earlier
			// storeId of the fetch.
			storeId = StockAndStore.StorePicker.Value.Id;
			if (model is not null)
			{
				DescriptionSection.RefreshData(model.Description);
				IsTested.Refresh(model.IsTested, model.TestInformation);
				await DocumentsSection.RefreshDataAsync(model, cancellationToken).ConfigureAwait(false);
				if (model.IsSingleArticle)
				{
					ChemicalInformation.Refresh(article?.ChemicalClassification);
					await UpdateStockForProductSingleArticle(storeId, model.FirstArticleChild, cancellationToken).ConfigureAwait(false);
					// The out-of-stock alert follows the fetched stock, which the UI thread shows first.
					Dispatcher.RunOnUiThread(() => NotifyEmptyStock.Refresh(StockAndStore.StockIndicator.ShowError || StockAndStore.IsComingSoon));
				}
			}
			// Runs even when model is null, so overrides have to accept a null model.
			await DoRefreshAsync(model, storeId, documents, cancellationToken);
		}

		/// <summary>
		/// Returns the first document typed as an energy declaration in either type field that
		/// belongs to the article by id or by file name. For example, article "123" matches a file
		/// named "ed_123.pdf" even when the document's ArticleId differs. Returns null if nothing
		/// matches.
		/// </summary>
		protected DocumentModel EnergyDeclarationForArticle(IEnumerable<DocumentModel> documents, string articleId)
		{
			return documents.FirstOrDefault(doc => (doc.DocTypeName == "EnergyDeclaration" ||
			                                        doc.Type == "EnergyDeclaration") &&
			                                       (doc.ArticleId == articleId ||
			                                        doc.FileName.Contains(articleId)));
		}

		/// <summary>
		/// Hook for subclasses that receives the raw fetch, the store id read from the picker and
		/// the non-null documents; empty by default.
		/// </summary>
		protected virtual Task DoRefreshAsync(ProductModelWithArticles model, int storeId,
			IEnumerable<DocumentModel> documents, CancellationToken cancellationToken)
		{
			return Task.CompletedTask;
		}

		/// <summary>
		/// Runs first in WhenStoreChanged and delegates the store-level stock and shelf update to
		/// UpdateStockHelper.
		/// </summary>
		private Task UpdateStockForProductsAsync(int storeId, CancellationToken cancellationToken)
		{
			return UpdateStockHelper.UpdateStockAndShelfForProductsAsync(storeId, StockAndStore, StockService,
				cancellationToken);
		}

		/// <summary>
		/// RefreshAsync calls this for single-article products; subclasses can replace the lookup.
		/// </summary>
		protected virtual Task UpdateStockForProductSingleArticle(int storeId, string articleId,
			CancellationToken cancellationToken)
		{
			return UpdateStockHelper.UpdateStockAndShelfForProductSingleArticle(storeId, articleId, StockAndStore, StockService,
				cancellationToken, true);
		}

		/// <summary>
		/// Runs after the product stock update on a store change; empty by default, for subclasses
		/// that show several articles.
		/// </summary>
		protected virtual Task UpdateStockForArticlesAsync(int storeId,
			CancellationToken cancellationToken)
		{
			return Task.CompletedTask;
		}
	}
}
