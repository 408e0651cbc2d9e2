namespace Brasavia.Mobile.App.Features.Checkout.Item.DeliveryOptions
{
    public static partial class DeliveryOptionHelper
    {
        /// <summary>
        /// The delivery option identifiers the app treats specially, written as the server sends
        /// them (upper snake case, like the group identifiers).
        /// </summary>
        public static class DeliveryOptionIdentifiers
        {
            public const string BrasaviaStore = "BRASAVIA_STORE";
            public const string BrasaviaDriveIn = "BRASAVIA_DRIVE_IN";
            public const string BringNonStandardCourier = "BRING_NON_STANDARD_COURIER";
        }
    }
}
