/*
 * Pickup kinds; None is first, so it is the default zero value.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public enum PickupType
    {
        None,
        SelfPickup,
        DriveIn,
    }
}
