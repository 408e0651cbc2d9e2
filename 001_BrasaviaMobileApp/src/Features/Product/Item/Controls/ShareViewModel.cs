/*
 * Stores a title and link given through Preset and offers a tap command that opens the platform
 * share sheet with them. If a content type and item id were also preset, the command then records
 * a Share analytics event for that item.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Service.Logging;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class ShareViewModel: MinimalBaseViewModel
    {
        private string? _title;
        private string? _url;
        private string? _contentType;
        private string? _itemId;
        private TapCommand? _shareLink;

        public void Preset(string? title, string? url)
        {
            _title = title;
            _url = url;
            // Both values must be non-empty, so a title "A" with url "" leaves IsLoaded false.
            IsLoaded = !string.IsNullOrEmpty(_title) && !string.IsNullOrEmpty(_url);
        }

        public void Preset(string title, string url, string contentType, string itemId)
        {
            Preset(title, url);
            // Called after the two-argument overload so IsLoaded still depends only on title and
            // url.
            _contentType = contentType; 
            _itemId = itemId;
        }

        public TapCommand ShareLink
        {
            get
            {
                // The command is built once and reads the fields at tap time, so a later Preset
                // changes what is shared.
                return _shareLink ??= new TapCommand(async () =>
                {
                    await Share.RequestAsync(new ShareTextRequest
                    {
                        Uri = _url!,
                        Title = _title!
                    }).ConfigureAwait(false);

                    // Skipped when only the two-argument Preset was used, since both fields stay
                    // null.
                    if (!string.IsNullOrWhiteSpace(_contentType) && !string.IsNullOrWhiteSpace(_itemId))
                    {
                        var trackEvent = new AnalyticsEvent(AnalyticsEventName.Share)
                        {                            
                            { AnalyticsParameter.ContentType, _contentType },
                            { AnalyticsParameter.Method, "unknown" }
                        };
                        trackEvent.Items.Add(new AnalyticsEventItem(_itemId));
                        ViewModelLocator.Analytics.TrackEvent(trackEvent);
                    }
                });
            }
        }
    }
}
