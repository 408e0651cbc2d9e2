/*
 * Module name constants. Unlike the other constant sets here, each value carries a MODULE_ prefix
 * that the constant name leaves out.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout;

public class Module
{
    public const string OTHER_PICKUP_PERSON = "MODULE_OTHER_PICKUP_PERSON";
    public const string OTHER_INFORMATION = "MODULE_OTHER_INFORMATION";
    public const string OTHER_INFORMATION_HOME_DELIVERY = "MODULE_OTHER_INFORMATION_HOME_DELIVERY";
}
