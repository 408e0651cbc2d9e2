/*
 * Cart validation response mapped by ValidateCartAsync: per-article errors plus the order lines
 * returned as valid.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class ClientValidateResponseDto
    {
        public IEnumerable<ValidationErrorDto> ValidationErrors { get; set; }

        public IEnumerable<OrderLineDto> ValidOrderLines { get; set; }
    }
}
