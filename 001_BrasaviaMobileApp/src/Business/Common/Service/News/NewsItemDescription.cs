/*
 * Detail data for one news category: header image and title, titled text sections, and ids of
 * related products.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.News
{
    public class NewsItemDescription
    {
        public int CategoryId { get; set; }
        public string Image { get; set; }
        public string Title { get; set; }
        
        public IEnumerable<NewsText> NewsTexts { get; set; }
        public IEnumerable<int> ProductIds { get; set; }
    }

    /// <summary>
    /// One titled section of text within a description.
    /// </summary>
    public class NewsText
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }

}
