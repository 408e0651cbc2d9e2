/*
 * An article id with the sequence of violation strings reported for it.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class ViolatingArticleDto
    {
        public string ArticleId { get; set; }
        public IEnumerable<string> Violations { get; set; }
    }
}
