/*
 * Holds one warning code constant whose value matches its name.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout;

public class Warning
{
    public const string IS_CLOSING_SOON = "IS_CLOSING_SOON";
}
