/*
 * Wraps a DocumentModel as a list item, copying its fields and adding a description flag and a
 * formatted article label. The Open command opens the document's URL in the browser. When the
 * model has no URL, Open looks one up from CanonicalName first.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Document;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Product.Helper;

namespace Brasavia.Mobile.App.Common.Controls.Document
{
    public class DocumentViewModel : ListItemMinimalBaseViewModel
    {
        private bool _hasDescription;

        public DocumentViewModel(DocumentModel model)
        {
            // A null model leaves every property at its default, so HasDescription is false and
            // Open finds no FileUrl until the CanonicalName lookup supplies one.
            if (model is { })
            {
                FileUrl = model.FileUrl;
                Type = model.Type;
                DocTypeName = model.DocTypeName;
                CanonicalName = model.CanonicalName;
                FileName = model.FileName;
                Description = model.Description;
                Meta = model.Meta;
                OrderValue = model.OrderValue;

                // ArticleIdText stays null when the model has no formatted article id, so no bare
                // label is shown.
                if (!string.IsNullOrEmpty(model.ArticleIdFormatted))
                {
                    ArticleIdText = $"{AppResources.ProductItemViewCell_Art} {model.ArticleIdFormatted}";
                }
                
                // Derived once from the copied Description; later changes to Description do not
                // update it.
                HasDescription = !string.IsNullOrEmpty(Description);
            }
        }

        public string FileUrl { get; set; }
        public string Type { get; set; }
        public string DocTypeName { get; set; }
        public Guid CanonicalName { get; set; }
        public string FileName { get; set; }
        public string Description { get; set; }
        public string Meta { get; set; }
        public byte OrderValue { get; set; }
        public string ArticleIdText { get; set; }

        public bool HasDescription
        {
            get => _hasDescription;
            set => Set(ref _hasDescription, value);
        }

        public TapCommand Open
        {
            get
            {
                // The command is created on first access and cached in _open, so every binding
                // shares one instance.
                return _open ?? (_open = new TapCommand(async () =>
                {
                    // The looked-up URL is stored in FileUrl, so later taps reuse it instead of
                    // asking ProductHelper again.
                    if (string.IsNullOrEmpty(FileUrl))
                    {
                        FileUrl = ProductHelper.GetApiDocumentUrl(CanonicalName.ToString());
                    }

                    // Returns without opening anything when neither the model nor the lookup gave
                    // a URL.
                    if (string.IsNullOrEmpty(FileUrl))
                    {
                        return;
                    }

                    await App.OpenBrowserAsync(FileUrl).ConfigureAwait(false);
                }));
            }
        }

        private TapCommand _open;
    }
}
