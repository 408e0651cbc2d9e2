namespace Brasavia.Mobile.App.Features.AppShell
{
    /// <summary>
    /// Settings.SelectedMarket is an int; 0 means that no market is chosen yet.
    /// </summary>
    public static class Market
    {
        public const int None = 0;
    }
}
