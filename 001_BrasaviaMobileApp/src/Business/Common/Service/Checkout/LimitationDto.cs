/*
 * Limit on a delivery option: a block flag and nullable cost.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class LimitationDto
    {
        public bool Blocked { get; set; }

        public decimal? Cost { get; set; }
    }
}
