/*
 * Wraps a category search hit as a bindable list item tagged with the Category result type. Its
 * name and parent name go into properties that raise change notifications through Set.
 */
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Search.Categories
{
    public class CategorySearchResultViewModel
        : ListItemMinimalBaseViewModel, ISearchResultItem
    {
        private string _image;
        private string _title;
        private string _parentName;

        public CategorySearchResultViewModel() { }

        public CategorySearchResultViewModel(SearchCategoryModel model)
        {
            Update(model);
        }

        private void Update(SearchCategoryModel model)
        {
            // The category Id goes into ProductId, the key every ISearchResultItem exposes. Image
            // is not filled here and stays null until something assigns it.
            ProductId = model.Id;
            Title = model.Name;
            ParentName = model.ParentName;
        }

        public int ProductId { get; set; }

        public SearchResultItemType ItemType => SearchResultItemType.Category;

        public string Image
        {
            get => _image;
            set => Set(ref _image, value);
        }

        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        public string ParentName
        {
            get => _parentName;
            set => Set(ref _parentName, value);
        }
    }
}
