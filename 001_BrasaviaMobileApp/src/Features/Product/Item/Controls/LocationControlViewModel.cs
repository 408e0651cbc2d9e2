/*
 * Holds a location control's text; Update writes Text and sets IsLoaded from whether that text is
 * non-empty, but only when the instance was built enabled.
 */
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class LocationControlViewModel : MinimalBaseViewModel
    {
        private readonly bool _isEnable;
        private string _text;

        public LocationControlViewModel(bool isEnabled = true)
        {
            _isEnable = isEnabled;
        }

        public string Text
        {
            get => _text;
            set => Set(ref _text, value, propertyName: nameof(Text));
        }

        public void Update(string text)
        {
            if (!_isEnable) return;
            Text = text;
            // Null or empty text leaves IsLoaded false, e.g. Update(null) stores null and clears
            // IsLoaded.
            IsLoaded = !string.IsNullOrEmpty(text);
        }
    }
}
