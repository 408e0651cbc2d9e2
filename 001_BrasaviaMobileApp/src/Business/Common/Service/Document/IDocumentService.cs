/*
 * Declares a batch lookup that returns documents for many article ids at once, in one market and
 * language.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Document
{
    public interface IDocumentService
    {
        Task<IEnumerable<DocumentModel>> GetArticlesDocumentsAsync(IEnumerable<string> articleIds, int marketId, string languageCode, CancellationToken cancellationToken);
    }
}
