/*
 * String constants naming delivery options. Each value repeats its constant name, so spelling and
 * case are part of the value.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout;

public class DeliveryOption
{
    public const string BRASAVIA_DRIVE_IN = "BRASAVIA_DRIVE_IN";
    public const string BRASAVIA_STORE = "BRASAVIA_STORE";
    public const string BRING_NON_STANDARD_COURIER = "BRING_NON_STANDARD_COURIER";
    public const string MATKAHUOLTO_BUS = "MATKAHUOLTO_BUS";
}
