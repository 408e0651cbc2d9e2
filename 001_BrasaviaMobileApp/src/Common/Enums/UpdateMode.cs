// ReSharper disable InconsistentNaming

namespace Brasavia.Mobile.App.Common.Enums
{
    /// <summary>
    /// Chooses whether an update applies immediately or only when finished.
    /// </summary>
    public enum UpdateMode
    {
        Immediately,
        WhenFinished,
    }
}
