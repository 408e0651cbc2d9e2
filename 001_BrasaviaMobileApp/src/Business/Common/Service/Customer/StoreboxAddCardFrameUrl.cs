/*
 * Holds one url to a frame page for adding a card.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class StoreboxAddCardFrameUrl
{
    public string UrlToFrame { get; set; }
}
