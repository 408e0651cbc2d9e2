/*
 * Builds the view model for one order line: the constructor creates the price and service
 * sub-view-models, then copies every shown value from an OrderLineModel in one pass. Each property
 * setter goes through Set, which the bindings rely on to see changes. Tapping the image opens a
 * single-image browser on the extra-large URL.
 */
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Product.Item;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Brasavia.Mobile.App.Styles;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Item
{
    public class OrderArticleItemViewModel : ListItemMinimalBaseViewModel, IArticleItemWithServicesViewModel
    {
        private string _image;
        private string _xLargeImage;
        private string _title;
        private string _articleId;
        private string _articleIdText;
        private int _quantity;
        public PriceControlViewModel Prices { get; }
        public ObservableRangeCollection<ServiceItemViewModel> Services { get; }

        private TapCommand _imageTapCommand;

        /// <summary>
        /// Prices and Services must exist before Populate runs, because Populate writes into both.
        /// </summary>
        public OrderArticleItemViewModel(OrderLineModel model)
        {
            Prices = new PriceControlViewModel();
            Services = new ObservableRangeCollection<ServiceItemViewModel>();
            Populate(model);
        }

        #region Properties

        public string Image
        {
            get => _image;
            set => Set(ref _image, value);
        }

        public string XLargeImage
        {
            get => _xLargeImage;
            set => Set(ref _xLargeImage, value);
        }

        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        public string ArticleId
        {
            get => _articleId;
            set => Set(ref _articleId, value);
        }

        public string ArticleIdText
        {
            get => _articleIdText;
            set => Set(ref _articleIdText, value);
        }

        public int Quantity
        {
            get => _quantity;
            set => Set(ref _quantity, value);
        }

        /// <summary>
        /// The command is built on first read and cached, so every later binding read gets the same
        /// instance.
        /// </summary>
        public TapCommand ImageTapCommand => _imageTapCommand ?? (_imageTapCommand = new TapCommand(() =>
        {
            // With no extra-large URL the tap does nothing; the smaller Image is not used in its
            // place.
            if (string.IsNullOrEmpty(XLargeImage)) return;

            new ImageBrowser
            {
                Images = new List<ImageBrowserModel>
                {
                    new ImageBrowserModel
                    {
                        ImageUrl = XLargeImage
                    },
                },
                BackgroundColor = StyleHelper.BrasaviaGreyLight2Color,
                StartIndex = 0,
                CloseButtonPressed = (index) =>
                {
                    // The handler ignores the index it gets and closes the browser through the
                    // static ImageBrowser.Close.
                    ImageBrowser.Close();
                },
            }.Show();
        }));

        #endregion

        private void Populate(OrderLineModel model)
        {
            Image = model.MainImageUrl;
            XLargeImage = model.MainImageXLargeUrl;
            Title = model.Name;
            ArticleId = model.ArticleId;
            // The label is the localized prefix, one space, then the formatted id; a prefix "Art."
            // and id "12.345" give "Art. 12.345".
            ArticleIdText = AppResources.ProductItemViewCell_Art + " " + model.ArticleIdFormatted;
            Quantity = model.Quantity;
            // ClearAndAdd replaces any earlier entries instead of appending, wrapping each
            // selected service in its own view model.
            Services.ClearAndAdd(model.SelectedServices.Select(x => new ServiceItemViewModel(x)));

            // Only TotalPrice is passed as a value here; every other argument is false or null.
            Prices.Preset(false, false, model.TotalPrice, null, false, null);
            // IsLoaded is set last, once all the fields above are filled.
            IsLoaded = true;
        }
    }
}
