using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Checkout.Sections
{
    /// <summary>
    /// Base class for shared operations used in all checkout sections.
    /// </summary>
    public abstract class CheckoutSectionBase : BaseViewModel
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
            Dispatcher.RunOnUiThread(() => InternalOnLanguageChanged());
        }
    }
}
