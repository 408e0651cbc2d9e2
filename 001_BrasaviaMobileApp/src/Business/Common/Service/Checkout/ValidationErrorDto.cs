/*
 * One cart validation problem: the article, an error text, a string-to-string Intel map and the
 * affected order line.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class ValidationErrorDto
    {
        public string ArticleId { get; set; }
        public string Error { get; set; }
        public Dictionary<string, string> Intel { get; set; }
        public OrderLineDto Item { get; set; }
    }
}
