/*
 * Holds validation errors and the valid order lines side by side as two separate sequences.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class ValidationModel
    {
        public IEnumerable<ValidationErrorModel> ValidationErrors { get; set; }
        public IEnumerable<OrderLineModel> ValidOrderLines { get; set; }
    }
}
