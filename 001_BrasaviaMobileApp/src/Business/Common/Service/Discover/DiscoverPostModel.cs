/*
 * A display item on the discover view. Its Id holds either a CMS page id or one of
 * DiscoverService's fixed keys.
 */
using System;
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Business.Common.Service.Discover
{
    public class DiscoverPostModel : ListItemModel
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string ImageUrl { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ReadMoreUrl { get; set; }
    }
}
