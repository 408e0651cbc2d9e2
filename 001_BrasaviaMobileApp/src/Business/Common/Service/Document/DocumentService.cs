/*
 * Collects article documents. It makes one cached request to the docs API for each article id,
 * turns each EntityDocumentDto into a DocumentModel tagged with that id, and puts the results into
 * one list. The find API base URL is read at construction along with the docs URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Extensions;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Logging;

using Flurl;

namespace Brasavia.Mobile.App.Business.Common.Service.Document
{
    public class DocumentService: IDocumentService
    {
        private readonly IErrorLoggerService _logger;

        private readonly ILocalMachineCache _cache;

        private readonly string _findApiBaseUrl;

        private readonly string _docsApiBaseUrl;

        public DocumentService(
            IErrorLoggerService logger,
            ILocalMachineCache cache)
        {
            _logger = logger;
            _cache = cache;
            _findApiBaseUrl = BrasaviaApiHelper.FIND_API_BASE_URL;
            _docsApiBaseUrl = BrasaviaApiHelper.DOCS_API_BASE_URL;
        }

        /// <summary>
        /// Articles are fetched one after another, in input order, so the output groups each
        /// article's documents together in that order. If there are ids "A" and "B", A returns two
        /// documents and B returns null, the result holds two models for A. A null articleIds gives
        /// an empty list. A repeated id is requested again and its documents are added twice.
        /// </summary>
        public async Task<IEnumerable<DocumentModel>> GetArticlesDocumentsAsync(IEnumerable<string> articleIds, int marketId, string languageCode, CancellationToken cancellationToken)
        {
            try
            {
                var docs = new List<DocumentModel>();
                if (articleIds != null)
                {
                    foreach (var articleId in articleIds)
                    {
                        // Builds the path
                        // v2/documents/list/app/article/{languageCode}/{marketId}/{articleId} and
                        // reads it through the cache with the default duration.
                        var articleDocs = await _docsApiBaseUrl
                            .AppendPathSegments("v2/documents/list/app/article", languageCode, marketId, articleId)
                            .GetCachedJsonAsync<IEnumerable<EntityDocumentDto>>(_cache, CacheDuration.Default, cancellationToken)
                            .ConfigureAwait(false);
                        // A null response for one article is skipped and the remaining articles
                        // are still fetched.
                        if (articleDocs != null)
                        {
                            // Passes articleId into ToModel, because the docs DTO has no article
                            // field of its own.
                            docs.AddRange(articleDocs.Select(x => x.ToModel(articleId)));
                        }
                    }
                }
                return docs;
            }
            catch (Exception e)
            {
                _logger.TrackError(e);
                throw;
            }
        }
    }
}
