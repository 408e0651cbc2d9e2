/*
 * Barcode processing states; the values skip 2, so AnalyseFailed is 3.
 */
namespace Brasavia.Mobile.App.Common.Scan
{
    public enum BarcodeProcessStatus
    {
        Waiting = 0,
        Analyse = 1,
        AnalyseFailed = 3
    }
}
