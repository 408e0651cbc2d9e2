/*
 * Prepares a product description for display. RefreshData skips null or empty text; otherwise, on
 * the UI thread, it marks the section loaded and stores the text wrapped in styled HTML in
 * Description. MakeHtml uses a div wrapper on Android and a span elsewhere, both with the same
 * inline font, color, size and line height.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Extensions;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class ProductDescriptionSectionViewModel : MinimalBaseViewModel
    {
        private string _content;
        private string _description;

        public string Description
        {
            get => _description;
            set => Set(ref _description, value);
        }

        public void RefreshData(string description)
        {
            // Returning early here leaves any earlier Description in place and does not set
            // IsLoaded.
            if (string.IsNullOrEmpty(description)) return;

            Dispatcher.RunOnUiThread(() =>
                                     {
                                         IsLoaded = true;
                                         _content = description;
                                         Description = MakeHtml(_content);
                                     });
        }

        private string MakeHtml(string text)
        {
            if (DeviceInfo.Platform.IsAndroid())
                return $"<div style=\"font-family: 'MyriadPro-Regular'; color: #000000; font-size: 16; line-height: 1.5\">{text}</div>";
            return $"<span style=\"font-family: 'MyriadPro-Regular'; color: #000000; font-size: 16; line-height: 1.5\">{text}</span>";
        }
    }
}
