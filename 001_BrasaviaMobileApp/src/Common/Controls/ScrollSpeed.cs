/*
 * Scroll speed choices: normal, slower or slowest.
 */
namespace Brasavia.Mobile.App.Common.Controls
{
    public enum ScrollSpeed
    {
        Normal,
        Slower,
        Slowest
    }
}
