/*
 * Five string codes for article validation errors, covering stock limits, zero stock, service
 * packages and articles that are not found. Each value is identical to its constant name.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout;

public class ValidationError
{
    public const string ALLOWED_STOCK_QUANTITY_EXCEEDED = "ALLOWED_STOCK_QUANTITY_EXCEEDED";
    public const string STORE_STOCK_QUANTITY_EXCEEDED = "STORE_STOCK_QUANTITY_EXCEEDED";
    public const string IS_SERVICE_PACKAGE = "IS_SERVICE_PACKAGE";
    public const string HAS_ZERO_STOCK_QUANTITY = "HAS_ZERO_STOCK_QUANTITY";
    public const string ARTICLE_NOT_FOUND = "ARTICLE_NOT_FOUND";
}
