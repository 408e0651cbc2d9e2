/*
 * Builds the checkout view model for one article line. The constructor creates the empty Services
 * and Violations collections, then Populate copies the title, id, stock, quantity, limits and
 * weight from the ArticleModel into bindable properties and passes the model on to PopulateBase.
 * Each property raises change notifications through Set. ImageTapCommand opens a full-screen
 * browser showing the extra-large image.
 */
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Product.Item;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Brasavia.Mobile.App.Styles;

namespace Brasavia.Mobile.App.Features.Checkout.Item
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CheckoutArticleItemViewModel : ItemBaseViewModel, IArticleItemWithServicesViewModel
    {
        /// <summary>
        /// Set in Populate, which rejects a null model, so this field holds a non-null model once
        /// construction finishes.
        /// </summary>
        ArticleModel _model;
        bool _isInitialized;

        int _quantity;
        string _xLargeImage;
        string _articleId;
        string _unitPriceText;
        int _availableStockQuantity;
        bool _isAssemblyRequiredByPersonnel;
        bool _isServicePackage;
        bool _hasMaxQuantity;
        int _maxQuantity;
        decimal? _weight;
        TapCommand _imageTapCommand;

        /// <summary>
        /// Available services of the current article
        /// </summary>
        /// <value>The services.</value>
        public ObservableRangeCollection<ServiceItemViewModel> Services
        {
            get;
        }

        public ObservableRangeCollection<ViolatingArticleViewModel> Violations
        {
            get;
        }

        public CheckoutArticleItemViewModel(ArticleModel model, int quantity, IEnumerable<string> selectedServiceIds) : base(false, false, false)
        {
            // Both collections have to exist before Populate runs, because Populate fills Services
            // through ClearAndAdd.
            Services = new ObservableRangeCollection<ServiceItemViewModel>();
            Violations = new ObservableRangeCollection<ViolatingArticleViewModel>();

            Populate(model, quantity, selectedServiceIds);
            _isInitialized = true;
        }

        /// <summary>
        /// Quantity
        /// </summary>
        public int Quantity {
            get { return _quantity; }
            set
            {
                // Assigning the value already held returns early without calling Set.
                if (Quantity == value)
                {
                    return;
                }
                Set(ref _quantity, value);
            }
        }

        public String XLargeImage
        {
            get => _xLargeImage;
            set => Set(ref _xLargeImage, value);
        }

        public string ArticleId
        {
            get => _articleId;
            set => Set(ref _articleId, value);
        }

        public string UnitPriceText
        {
            get => _unitPriceText;
            set => Set(ref _unitPriceText, value);
        }

        /// <summary>
        /// Gets or sets the available store stock.
        /// </summary>
        public int AvailableStockQuantity
        {
            get => _availableStockQuantity;
            set => Set(ref _availableStockQuantity, value);
        }

        public bool IsAssemblyRequiredByPersonnel
        {
            get => _isAssemblyRequiredByPersonnel;
            set => Set(ref _isAssemblyRequiredByPersonnel, value);
        }

        public bool IsServicePackage
        {
            get => _isServicePackage;
            set => Set(ref _isServicePackage, value);
        }

        public bool HasMaxQuantity
        {
            get => _hasMaxQuantity;
            set => Set(ref _hasMaxQuantity, value);
        }

        public int MaxQuantity
        {
            get => _maxQuantity;
            set => Set(ref _maxQuantity, value);
        }

        public decimal? Weight
        {
            get => _weight;
            set => Set(ref _weight, value);
        }

        public TapCommand ImageTapCommand
        {
            get
            {
                // The command is created on first read and cached in the field, so every later
                // read returns the same instance.
                return _imageTapCommand ?? (_imageTapCommand = new TapCommand(() =>
                {
                    // With a null or empty image URL, the tap does nothing.
                    if (string.IsNullOrEmpty(XLargeImage))
                    {
                        return;
                    }
                    // The browser gets a one-item list and starts at index 0, so only the
                    // extra-large image can be viewed.
                    var images = new List<ImageBrowserModel>() { new ImageBrowserModel() { ImageUrl = XLargeImage } };
                    new ImageBrowser()
                    {
                        Images = images,
                        BackgroundColor = StyleHelper.BrasaviaGreyLight2Color,
                        StartIndex = 0,
                        CloseButtonPressed = (index) =>
                        {
                            // Close is called on the ImageBrowser type rather than on the shown
                            // instance, and the index argument is ignored.
                            ImageBrowser.Close();
                        }
                    }.Show();
                }, false));
            }
        }

        /// <summary>
        /// Populates the specified model.
        /// </summary>
        /// <param name="model">Article.</param>
        /// <param name="quantity">Quantity.</param>
        /// <param name="selectedServiceIds">List of selected services.</param>
        void Populate(ArticleModel model, int quantity, IEnumerable<string> selectedServiceIds)
        {
            // A null model throws ArgumentException before any property is assigned.
            _model = model ?? throw new ArgumentException("no article model");
            // general
            XLargeImage = model.MainImageXLargeUrl;
            Title = model.Name;
            ArticleId = model.ArticleId;
            // The label is the localized prefix, a single space and the formatted article id.
            ArticleIdText = AppResources.ProductItemViewCell_Art + " " + model.ArticleIdFormatted;
            // Stock is read only from the first entry of AllStoresStockInfo. A null list, an empty
            // list or a null first entry all give 0.
            AvailableStockQuantity = model.AllStoresStockInfo?.FirstOrDefault()?.Quantity ?? 0;
            Quantity = quantity;
            // When the ids are null, Services stays empty as the constructor left it. Otherwise
            // only services whose ServiceId appears in selectedServiceIds are kept, so the last
            // constructor argument is always true. For example, ids {"A"} with model services A
            // and B yield a single item for A, marked selected and carrying the line's quantity.
            if (selectedServiceIds != null)
            {
                //only display selected services
                Services.ClearAndAdd(
                    model.Services.Where(x => selectedServiceIds.Contains(x.ServiceId))
                                  .Select(x => new ServiceItemViewModel(
                                      x,
                                      model.ArticleId,
                                      quantity,
                                      selectedServiceIds.Contains(x.ServiceId))));
            }

            IsAssemblyRequiredByPersonnel = model.IsAssemblyRequiredByPersonnel;
            // Whether the line is a service package comes from the helper's check of the article
            // id, not from a field on the model.
            IsServicePackage = Business.Common.Helpers.BrasaviaIdHelper.IsServicePackage(model.ArticleId);
            HasMaxQuantity = model.HasMaxQuantity;
            MaxQuantity = model.MaxQuantity;

            Weight = model.Weight;

            PopulateBase(
                false,
                false,
                model.ArticleId,
                model,
                null,
                true);
        }
    }
}
