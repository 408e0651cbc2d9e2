// ReSharper disable InconsistentNaming

namespace Brasavia.Mobile.App.Common.Enums
{
    /// <summary>
    /// Defines when and what should be highlighted.
    /// </summary>
    public enum HighlightMode
    {
        /// <summary>
        /// No highlight
        /// </summary>
        None = 0,

        /// <summary>
        /// Highlight controls when they reports invalid
        /// </summary>
        OnInvalidOnly = 2, // 0010

        /// <summary>
        /// Highlight controls when they reports valid.
        /// </summary>
        OnValidOnly = 3, // 0011

        /// <summary>
        /// Highlight controls when they reports both valid or invalid.
        /// </summary>
        OnInvalidAndValid = 6, // 0110

        /// <summary>
        /// Visual validation for all logged result.
        /// </summary>
        All = 7 // 0111
    }
}
