// ReSharper disable InconsistentNaming

namespace Brasavia.Mobile.App.Common.Enums
{
    /// <summary>
    /// Indicates the condition of the validation of a
    /// rule.
    /// </summary>
    public enum ValidationState
    {
        /// <summary>
        /// No validation logs for supplied rule.
        /// </summary>
        NotValidated = 0,

        /// <summary>
        /// Valid
        /// </summary>
        Valid = 1,

        /// <summary>
        /// Invalid.
        /// </summary>
        Invalid = 2
    }
}
