/*
 * Drives the image header of a product page by filling the inherited Carousel with image view
 * models, taken either from images passed to Preset or fetched from the image service in
 * RefreshAsync. When there is more than one image, the header grows to make room for a thumbnail
 * row. RefreshAsync returns early once the carousel has sections, so calling Preset first means no
 * fetch follows. Tapping the main image opens a full-screen browser, and the other commands
 * navigate back or to the wish lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Product.Image;
using Brasavia.Mobile.App.Styles;
using Flurl.Http;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Product.Header
{
    public class ProductTopViewModel : ProductImageControlViewModel
    {
        /// <summary>
        /// Extra height added below the page-width image when thumbnails are shown. With a page
        /// width of 375, for example, the header becomes 375 + 116 = 491.
        /// </summary>
        private static readonly double _thumbnailSectionHeight = 116;

        private readonly IProductImageService _productImageService;

        private TapCommand _goBack;
        private TapCommand _mainImageTapCommand;
        private TapCommand _openWishList;
        private double _topSectionHeight;
        private GridLength _topSectionHeightGridLength;
        private bool _showThumbNails;

        public ProductTopViewModel(IProductImageService productImageService)
        {
            _productImageService = productImageService;
            // The header starts as a square as wide as the page, with no thumbnail row, until
            // Preset or RefreshAsync finds more than one image.
            TopSectionHeight = AppSizesHelper.PageWidth;
            TopSectionHeightGridLength = new GridLength(TopSectionHeight);
        }

        /// <summary>
        /// Each command is created on its first read and cached after that, so bindings always get
        /// the same instance.
        /// </summary>
        public TapCommand GoBack => _goBack ?? (_goBack = new TapCommand(async () => await NavigationHelper.NavigateBackAsync().ConfigureAwait(false)));

        public TapCommand MainImageTapCommand => _mainImageTapCommand ?? (_mainImageTapCommand = new TapCommand(() =>
        {
            // With no sections there is nothing to browse, so the tap does nothing.
            if (Carousel?.Sections != null)
            {
                new ImageBrowser
                {
                    // The browser shows the extra-large URLs and opens at the carousel's current
                    // position, so the image the user tapped appears first.
                    Images = Carousel.Sections.Select(x => new ImageBrowserModel
                    {
                        ImageUrl = x.XLargeImageUrl
                    }),
                    BackgroundColor = StyleHelper.BrasaviaGreyLight2Color,
                    StartIndex = Carousel.SectionPosition,
                    CloseButtonPressed = index =>
                    {
                        ImageBrowser.Close();
                    }
                }.Show();
            }
        }));

        public TapCommand OpenWishList => _openWishList ?? (_openWishList = new TapCommand(async () =>
        {
            await NavigationHelper.NavigateToAsync(NavigationHelper.WishListsFullsUrl).ConfigureAwait(false);
        }));

        public double TopSectionHeight
        {
            get => _topSectionHeight;
            set => Set(ref _topSectionHeight, value);
        }

        public GridLength TopSectionHeightGridLength
        {
            get => _topSectionHeightGridLength;
            set => Set(ref _topSectionHeightGridLength, value);
        }

        public bool ShowThumbNails
        {
            get => _showThumbNails;
            set => Set(ref _showThumbNails, value);
        }

        /// <summary>
        /// A null or empty list falls back to one image built from mainImageUrl with only its large
        /// URL set, so the carousel always gets at least one section.
        /// </summary>
        public async Task Preset(IEnumerable<ImageModel> imagesFromModel, string mainImageUrl)
        {
            var images = imagesFromModel?.ToList() ?? new List<ImageModel>();

            if (!images.Any())
            {
                var mainImage = new ImageModel() { LargeImageUrl = mainImageUrl };
                images.Add(mainImage);
            }

            // Only two or more images turn on the thumbnail row and the taller header. With a
            // single image the header keeps its initial square size.
            if (images.Count > 1)
            {
                var height = AppSizesHelper.PageWidth + _thumbnailSectionHeight;
                TopSectionHeightGridLength = new GridLength(height);
                TopSectionHeight = height;
                ShowThumbNails = true;
            }

            var imagesViewModels = images.Select(image => new ProductImageViewModel
            {
                SmallImageUrl = image.SmallImageUrl,
                LargeImageUrl = image.LargeImageUrl,
                XLargeImageUrl = image.XLargeImageUrl
            }).ToList();

            await Carousel.AddSectionsAsync(imagesViewModels).ConfigureAwait(false);
        }

        public async Task RefreshAsync(int productId, int selectedMarket)
        {
            // Skipping a populated carousel keeps sections from being added twice, for example
            // after Preset has run or on a repeated refresh.
            if (Carousel?.Sections != null && Carousel.Sections.Any())
            {
                return;
            }

            try
            {
                var images = await _productImageService.GetProductImageUrlsAsync(productId, selectedMarket, CancellationToken.None)
                                    .ConfigureAwait(false);

                var imagesViewModels = images.Select(image => new ProductImageViewModel
                {
                    SmallImageUrl = image.SmallImageUrl,
                    LargeImageUrl = image.LargeImageUrl,
                    XLargeImageUrl = image.XLargeImageUrl
                }).ToList();

                // An empty result leaves the header size and the thumbnail flag as they were.
                if (!imagesViewModels.Any())
                {
                    return;
                }

                // The await above uses ConfigureAwait(false) and may resume off the UI thread, so
                // the bound properties and carousel are updated through the dispatcher.
                Dispatcher.RunOnUiThread(async () =>
                {
                    if (imagesViewModels.Count > 1)
                    {
                        var height = AppSizesHelper.PageWidth + _thumbnailSectionHeight;
                        TopSectionHeightGridLength = new GridLength(height);
                        TopSectionHeight = height;
                    }

                    ShowThumbNails = imagesViewModels.Count > 1;
                    await Carousel.AddSectionsAsync(imagesViewModels);
                });
            }
            catch (FlurlHttpException)
            {
                // Only Flurl HTTP failures are handled here, by showing the app's web-service
                // error message. Any other exception propagates to the caller.
                await App.ShowWebServiceExceptionMessage();
            }
        }
    }
}
