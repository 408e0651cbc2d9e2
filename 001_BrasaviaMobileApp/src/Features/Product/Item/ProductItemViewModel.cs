/*
 * Presents one product as a search result row. Populate copies a ProductModel into bindable
 * properties, builds the article label, stock and location data and the image list, then passes
 * the model to the base class. The constructor without a model leaves Model null until Populate is
 * called, and both FirstArticleChild and navigation depend on it. Tapping the row writes the
 * current stock state back into the model before opening the product page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Search;

namespace Brasavia.Mobile.App.Features.Product.Item
{
	public class ProductItemViewModel : ItemBaseViewModel, ISearchResultItem
	{
		private int		_productId;
		private readonly bool _isLorderen;
		private string	_websiteUrl;
		private bool	_isSingleArticle;
		private bool	_isNotSingleArticle;

		public ProductModel Model { get; private set; }

		public SearchResultItemType ItemType => SearchResultItemType.Product;

        public int ProductId
		{
			get => _productId;
			set => Set(ref _productId, value);
		}

		/// <summary>
		/// Rows built with isLorderen true never show a border. Other rows show one unless they are
		/// the last item. The model constructor leaves _isLorderen false.
		/// </summary>
		public bool ShowBorder => IsNotLastItem && !_isLorderen;

		public ProductItemViewModel(bool showLocation, bool showStockIndicator, bool isLorderen)
			: base(showLocation, showStockIndicator, true)
		{
			_isLorderen = isLorderen;
		}

        public ProductItemViewModel(ProductModel model, int storeId, bool showLocation, bool showStockIndicator)
			: base(showLocation, showStockIndicator, true)
		{
			Populate(model, storeId);
		}

		public void Populate(ProductModel model, int storeId)
		{
			// A null model throws before any property is changed, so a failed call leaves the
			// previous state intact.
			Model = model ?? throw new System.ArgumentException("no product model");
			
			ProductId			= model.Id;
			Title				= model.Title;
			IsSingleArticle		= model.IsSingleArticle;
			// Kept as the exact inverse of IsSingleArticle so views can bind either flag without a
			// converter.
			IsNotSingleArticle	= !IsSingleArticle;
			WebsiteUrl			= model.WebsiteUrl;

			// Fill artnumber
			if (model.IsSingleArticle)
			{
				// Single-article products show the localized art label followed by the formatted
				// number of their first article child.
				var artNumber	= model.FirstArticleChildFormatted;
				ArticleIdText	= $"{AppResources.ProductItemViewCell_Art} {artNumber}";
			}
			else
			{
				ArticleIdText = AppResources.ProductItemViewCell_SeveralArticles;
			}

			// Fill stock and storelocation
			if (model.AllStoresStockInfo != null)
			{
				// Stock is handed over as IStockModel items together with storeId, so the
				// store-specific location can be resolved. When the stock info is null, this step
				// is skipped and the existing stock state is kept.
				StockAndStore.UpdateStockAndLocation(model.AllStoresStockInfo.Cast<IStockModel>().ToList(), storeId);
			}

			// Fill images
			var images = new List<ImageModel>();

			// Without an image list, MainImageUrl fills both sizes, so Images always holds at
			// least one entry.
			if (model.Images == null)
			{
				images.Add(new ImageModel
				{
					LargeImageUrl	= model.MainImageUrl,
					SmallImageUrl	= model.MainImageUrl
				});
			}
			else
			{
				images.AddRange(model.Images.ToList());
			}

			Images = images;

			// Multi-article products show their price as a "from" price.
			PopulateBase(!model.IsSingleArticle, false, model.Id.ToString(), model, null);
		}

		public string FirstArticleChild => Model.FirstArticleChild;

		public List<ImageModel> Images { get; private set; }

		public string WebsiteUrl
		{
			get => _websiteUrl;
			set => Set(ref _websiteUrl, value);
		}

		public bool IsSingleArticle
		{
			get => _isSingleArticle;
			set => Set(ref _isSingleArticle, value);
		}

		public bool IsNotSingleArticle
		{
			get => _isNotSingleArticle;
			set => Set(ref _isNotSingleArticle, value);
		}
		protected override Task DoNavigationAsync()
		{
			Dispatcher.RunOnUiThread(async () =>
			{
				// Copies the stock state held by StockAndStore back into the model as
				// ProductStockModel items, so the product page receives the same data this row
				// shows.
				Model.AllStoresStockInfo = StockAndStore.GetStockAndLocation().Cast<ProductStockModel>().ToList();
				await NavigationHelper.NavigateToProductPageAsync(Model, true, 0).ConfigureAwait(false);

			});
			// Returns at once, while navigation completes later on the UI thread. Callers awaiting
			// this method therefore do not wait for the page to open.
			return Task.CompletedTask;
		}
	}
}
