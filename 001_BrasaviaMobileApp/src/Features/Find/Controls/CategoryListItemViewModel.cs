/*
 * Adapts a category model into an expandable list entry, taking its id and name from the model and
 * choosing its colour by the top-level category.
 */
using Brasavia.Mobile.App.Business.Common.Service.Category;
using Brasavia.Mobile.App.Common.Controls.ExpandableList;
using Brasavia.Mobile.App.Styles;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Find.Controls
{
    public class CategoryListItemViewModel : ExpandableItem
    {
        public CategoryShortModel Model { get; }

        public override string Id => Model.Id;

        public override string Name => Model.Name;

        public string TopParentId { get; }

        /// <summary>
        /// The first constructor leaves TopParentId null, so those items fall back to their own id,
        /// while nested items take the colour of their top parent.
        /// </summary>
        public Color XamColor => StyleHelper.GetMainCategoryColor(TopParentId ?? Model.Id);

        public CategoryListItemViewModel(CategoryShortModel model, bool isExpandable, bool expandOnSelect) : base(isExpandable, expandOnSelect, true)
        {
            this.Model = model;
        }

        public CategoryListItemViewModel(int level, string parentCategoryId, string topParentCategoryId, CategoryShortModel model, bool isExpandable, bool expandOnSelect) : base(level, parentCategoryId, isExpandable, expandOnSelect, true)
        {
            this.Model = model;

            this.TopParentId = topParentCategoryId;
        }
    }
}
