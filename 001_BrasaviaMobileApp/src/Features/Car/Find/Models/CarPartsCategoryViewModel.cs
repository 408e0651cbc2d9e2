/*
 * A read-only list row for one category node. Id, name and sub-categories are read straight from
 * the wrapped CategoryNodeModel. Image is rebuilt from the category id by AssetsHelper each time
 * it is read.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Svg;

namespace Brasavia.Mobile.App.Features.Car.Find.Models
{
    public class CarPartsCategoryViewModel : ListItemMinimalBaseViewModel
    {
        private readonly CategoryNodeModel _model;

        
        public CarPartsCategoryViewModel(CategoryNodeModel model)
        {
            _model = model;
        }

        public string Id => _model.CategoryId;
        public string Name => _model.CategoryName;
        public string Image => AssetsHelper.GetLorderenCategoryImageUrl(_model.CategoryId);
        /// <summary>
        /// Returns the node's own collection, so any later change to it shows up here.
        /// </summary>
        public IEnumerable<CategoryNodeModel> SubCategories => _model.SubCategories;
    }
}
