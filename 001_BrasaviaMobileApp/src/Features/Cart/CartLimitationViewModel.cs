/*
 * Wraps a cart limitation model as a list item with an identifier, a text and an optional
 * read-more link that opens in the browser.
 */
using System;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Features.Product;
using Brasavia.Mobile.App.Features.Product.Item;

namespace Brasavia.Mobile.App.Features.Cart
{
    public class CartLimitationViewModel : ListItemMinimalBaseViewModel
    {
        private string _identifier;
        private string _text;
        private string _readMoreUrl;

        public CartLimitationViewModel(CartLimitationModel model)
        {
            // With a null model, all three properties stay null.
            if (model != null)
            {
                Identifier = model.Identifier;
                Text = model.Text;
                // The link is kept only when there is text to show with it.
                ReadMoreUrl = model.Text != null ? model.ReadMoreUrl : null;
            }
        }

        public string Identifier
        {
            get => _identifier;
            set => Set(ref _identifier, value);
        }

        public string Text
        {
            get => _text;
            set => Set(ref _text, value);
        }

        public string ReadMoreUrl
        {
            get => _readMoreUrl;
            set => Set(ref _readMoreUrl, value);
        }

        private TapCommand _readMore;
        /// <summary>
        /// Created on first use; it opens the browser only when a non-empty URL is present.
        /// </summary>
        public TapCommand ReadMore => _readMore ?? (_readMore = new TapCommand(async () =>
        {
            if (!string.IsNullOrEmpty(ReadMoreUrl))
                await App.OpenBrowserAsync(ReadMoreUrl);
        }));
    }
}
