/*
 * String constants naming delivery groups. Each value equals its constant name, so renaming a
 * constant leaves the matched string unchanged.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout;

public class DeliveryGroup
{
    public const string PAY_AND_COLLECT = "PAY_AND_COLLECT";
    public const string BRASAVIA_HOME_DELIVERY = "BRASAVIA_HOME_DELIVERY";
    public const string HOME_DELIVERY = "HOME_DELIVERY";
    public const string PICKUP = "PICKUP";
}
