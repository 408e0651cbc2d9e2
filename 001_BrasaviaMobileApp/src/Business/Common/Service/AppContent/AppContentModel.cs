/*
 * Two classes with the same six properties: AppContentDto is what AppContentService reads from the
 * content API and keeps in the cache, and AppContentModel is what that service hands back to
 * callers after ToModel.
 */
using System;

namespace Brasavia.Mobile.App.Business.Common.Service.AppContent
{
    public class AppContentDto
    {
        /// <summary>
        /// AppContentService compares this value in UTC against the cached copy's, and the fetched
        /// content replaces the cache only when it is strictly later.
        /// </summary>
        public DateTime StartDate { get; set; }
        public int MarketId { get; set; }
        public string LanguageId { get; set; }
        public string HomeBackgroundUrl { get; set; }
        public string HomeWelcomeText { get; set; }
        public string HomeWelcomeTextLoggedIn { get; set; }
    }

    public class AppContentModel
    {
        public DateTime StartDate { get; set; }
        public int MarketId { get; set; }
        public string LanguageId { get; set; }
        public string HomeBackgroundUrl { get; set; }
        public string HomeWelcomeText { get; set; }
        public string HomeWelcomeTextLoggedIn { get; set; }
    }
}
