/*
 * App-side copy of LimitationDto; a null Cost differs from zero.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class LimitationModel
    {
        public bool Blocked { get; set; }

        public decimal? Cost { get; set; }
    }
}
