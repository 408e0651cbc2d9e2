using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Sections
{
    /// <summary>
    /// Base class for shared operations used in all order sections.
    /// </summary>
    public abstract class OrderSectionBase : BaseViewModel
    {
        /// <summary>
        /// When the language changes we need to update some items
        /// </summary>
        protected abstract void InternalOnLanguageChanged();

        /// <summary>
        /// Updates the section on the UI thread after a language change
        /// </summary>
        public void OnLanguageChanged()
        {
            // Marshalled to the UI thread because language changes may be raised from any thread.
            Dispatcher.RunOnUiThread(() => InternalOnLanguageChanged());
        }
    }
}
