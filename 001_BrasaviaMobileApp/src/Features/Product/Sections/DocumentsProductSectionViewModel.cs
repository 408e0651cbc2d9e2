/*
 * Loads the documents for all of a product's articles in the selected market and language and
 * drops energy declarations. It then shows the rest as DocumentViewModel items on the UI thread.
 * The filtered documents are also returned to the caller.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Document;
using Brasavia.Mobile.App.Business.Common.Service.Document;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Flurl.Http;
using System.Linq;
using System;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class DocumentsProductSectionViewModel : MinimalBaseViewModel
    {
        private readonly IDocumentService _documentService;

        public DocumentsProductSectionViewModel(IDocumentService documentService)
        {
            _documentService = documentService;
            Documents = new ObservableRangeCollection<DocumentViewModel>();
        }

        public ObservableRangeCollection<DocumentViewModel> Documents { get; set; }

        public async Task<IEnumerable<DocumentModel>> RefreshDataAsync(ProductModelWithArticles productWithArticlesModel,
            CancellationToken cancellationToken)
        {
            IEnumerable<DocumentModel> documents;
            // Only the ids go to the service; the full article list is used again below to fill in
            // each document's formatted article id.
            var articleIds = productWithArticlesModel.Articles.Select(a => a.ArticleId).ToList();
            try
            {
                // ConfigureAwait(false) lets the rest of the method run off the UI thread, which
                // is why the collection update below goes through the dispatcher.
                documents = await _documentService.GetArticlesDocumentsAsync(articleIds,
                        Settings.SelectedMarket, Settings.SelectedLanguageCode, cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (FlurlHttpException webServiceException)
            {
                // On an HTTP failure the user sees a message and the method goes on with an empty
                // list, so nothing is shown and an empty sequence is returned.
                documents = new List<DocumentModel>();
                await App.ShowWebServiceExceptionMessage();
            }

            documents = documents?.Where(x => x.DocTypeName != "EnergyDeclaration");

            // With no documents left, Documents and IsLoaded stay as they were, so earlier results
            // remain visible.
            if (documents.Any())
            {
                Dispatcher.RunOnUiThread(() =>
                {
                    IsLoaded = true;
                    Documents.ClearAndAdd(documents.Select(x =>
                    {
                        // Matched by ArticleId; a document whose article is not in the product
                        // gets a null formatted id.
                        x.ArticleIdFormatted = productWithArticlesModel.Articles
                            ?.FirstOrDefault(y => y.ArticleId == x.ArticleId)?.ArticleIdFormatted;
                        return new DocumentViewModel(x);
                    }).ToList());
                });
            }

            return documents;
        }
    }
}
