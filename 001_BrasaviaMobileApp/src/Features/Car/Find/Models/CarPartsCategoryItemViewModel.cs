/*
 * An expandable list entry for one category node under a parent category. It passes the parent's
 * id, a fixed first argument of 1 and three fixed flags to ExpandableItem. Its Name and Id
 * overrides are read live from the wrapped CategoryNodeModel.
 */
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Controls.ExpandableList;

namespace Brasavia.Mobile.App.Features.Car.Find.Models
{
    public class CarPartsCategoryItemViewModel : ExpandableItem
    {
        public CarPartsCategoryItemViewModel(string parentCategoryId, CategoryNodeModel model)
            : base(1, parentCategoryId, false, false, true)
        {
            Model = model;
        }
       
        public CategoryNodeModel Model { get; }
        public override string Name => Model.CategoryName;
        public override string Id => Model.CategoryId;
    }
}
