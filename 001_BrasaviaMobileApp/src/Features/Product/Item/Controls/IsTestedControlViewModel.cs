/*
 * Holds the display state for a product's tested badge. Refresh copies test details into bindable
 * properties on the UI thread and marks the control loaded. OpenLink then opens the stored LinkUrl
 * in the system-preferred browser, and does nothing until LinkUrl has been set.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class IsTestedControlViewModel : MinimalBaseViewModel
    {
        private string _title;
        private bool _hasDetails;
        private string _description;
        private string _linkText;
        private string _linkUrl;
        private TapCommand _openLink;

        public string Title { get => _title; set => Set(ref _title, value); }

        public bool HasDetails { get => _hasDetails; set => Set(ref _hasDetails, value); }

        public string Description { get => _description; set => Set(ref _description, value); }

        public string LinkText { get => _linkText; set => Set(ref _linkText, value); }

        public string LinkUrl { get => _linkUrl; set => Set(ref _linkUrl, value); }

        /// <summary>
        /// Created on first access and reused afterwards, so every binding shares one command
        /// instance.
        /// </summary>
        public TapCommand OpenLink =>
        _openLink ??
        (_openLink = new TapCommand(async () =>
        {
            // A null or empty URL makes the tap do nothing instead of calling the browser.
            if (string.IsNullOrEmpty(LinkUrl))
            {
                return;
            }

            await Browser.OpenAsync(LinkUrl, new BrowserLaunchOptions { LaunchMode = BrowserLaunchMode.SystemPreferred }).ConfigureAwait(false);
        }, false));

        public void Refresh(bool isTested, ProductTestInformationDto testInformationDto)
        {
            // When not tested, nothing is changed, so IsLoaded and any earlier values keep
            // whatever they held.
            if (!isTested)
            {
                return;
            }

            Dispatcher.RunOnUiThread(() =>
            {
                // A null DTO or one without a title shows the generic tested text with no details.
                // Description and link values from an earlier Refresh stay as they were.
                if (string.IsNullOrEmpty(testInformationDto?.Title))
                {
                    Title = AppResources.Article_Tested;
                    HasDetails = false;
                    IsLoaded = true;
                    return;
                }

                Title = testInformationDto.Title;
                Description = testInformationDto.Description;
                LinkText = testInformationDto.LinkText;
                LinkUrl = testInformationDto.LinkUrl;
                HasDetails = true;
                IsLoaded = true;
            });
        }
    }
}
