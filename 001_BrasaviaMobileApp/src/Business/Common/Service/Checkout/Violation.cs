/*
 * Four string codes for delivery rule violations: item weight over the drive-in limit, dangerous
 * goods, order weight over the limit, and a place outside the covered delivery area.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout;

public class Violation
{
    public const string ITEM_EXCEED_MAX_WEIGHT_FOR_DRIVE_IN = "ITEM_EXCEED_MAX_WEIGHT_FOR_DRIVE_IN";
    public const string DANGEROUS_GOODS = "DANGEROUS_GOODS";
    public const string EXCEED_MAX_WEIGHT_FOR_ORDER = "EXCEED_MAX_WEIGHT_FOR_ORDER";
    public const string NOT_WITHIN_COVERED_DELIVERY_AREA = "NOT_WITHIN_COVERED_DELIVERY_AREA";
}
