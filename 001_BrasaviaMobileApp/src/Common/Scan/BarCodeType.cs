/*
 * Barcode formats a scan can target: Code 128 or Interleaved 2 of 5.
 */
namespace Brasavia.Mobile.App.Common.Scan
{
    public enum BarCodeType
    {
        Code128Code = 0,
        Interleaved2Of5Code = 1
    }
}
