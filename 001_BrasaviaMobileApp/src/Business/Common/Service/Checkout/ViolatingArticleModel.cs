/*
 * Same shape as ViolatingArticleDto: an article id and its violation strings.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class ViolatingArticleModel
    {
        public string ArticleId { get; set; }
        public IEnumerable<string> Violations { get; set; }
    }
}
