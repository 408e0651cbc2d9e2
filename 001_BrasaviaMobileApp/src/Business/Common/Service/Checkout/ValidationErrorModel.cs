/*
 * One validation error: an article id, an error string, a string-to-string map of extra details
 * and the order line it concerns.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class ValidationErrorModel
    {
        public string ArticleId { get; set; }
        public string Error { get; set; }
        public Dictionary<string, string> Intel { get; set; }
        public OrderLineModel Item { get; set; }
    }
}
