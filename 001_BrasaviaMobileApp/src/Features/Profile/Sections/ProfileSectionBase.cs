/*
 * Base for profile sections: holds a bindable title and runs each subclass's language refresh on
 * the UI thread.
 */
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Profile.Sections
{
    public abstract class ProfileSectionBase : MinimalBaseViewModel
    {
        private string _title;
        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        public void OnLanguageChanged() => Dispatcher.RunOnUiThread(InternalOnLanguageChanged);
        protected abstract void InternalOnLanguageChanged();
    }
}
