/*
 * Lists two document kinds for the camera feature: goods receipt and store card.
 */
namespace Brasavia.Mobile.App.Features.CameraDocument
{
    public enum CameraDocumentTypes
    {
        GoodsReceipt,
        StoreCard
    }
}
