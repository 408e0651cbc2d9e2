/*
 * Gives one CMS clearance campaign page as read by DiscoverService. Its App* fields are preferred,
 * and the general fields serve as fallbacks.
 */
using System;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Service.Discover
{
    public class ClearancePageDto
    {
        public int EpiId { get; set; }
        public string LanguageName { get; set; }
        public int MarketId { get; set; }
        public string LanguageId { get; set; }
        public string Name { get; set; }
        public string Header { get; set; }

        /// <summary>
        /// The JSON key "Description" fills this property. DiscoverService uses it only when
        /// AppDescription is null.
        /// </summary>
        [JsonProperty("Description")]
        public string WebDescription { get; set; }
        public string AppName { get; set; }
        public string AppHeader { get; set; }
        public string AppDescription { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// Null means the page has no expiry; the campaign count treats it as DateTime.MaxValue.
        /// </summary>
        public DateTime? ExpireDate { get; set; }
        public string Image { get; set; }
        public string ReadMoreUrl { get; set; }
    }
}
