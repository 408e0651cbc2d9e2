/*
 * One news list entry: title, image, text, and its category id.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.News
{
    public class NewsItemModel
    {
        public string Title { get; set; }
        public string Image { get; set; }
        public int CategoryId { get; set; }
        public string NewsText { get; set; }
    }
}
