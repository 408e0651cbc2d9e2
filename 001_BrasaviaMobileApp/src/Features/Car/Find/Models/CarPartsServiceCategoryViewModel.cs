/*
 * A list row for a service category with its service interval. Id, name and sub-categories are
 * read from the wrapped CategoryNodeModel. Image comes from AssetsHelper by category id.
 * ServiceText is fixed when the object is built, from the distance and years intervals joined by
 * localized words.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Controls.Svg;

namespace Brasavia.Mobile.App.Features.Car.Find.Models
{

    public class CarPartsServiceCategoryViewModel : ListItemMinimalBaseViewModel
    {
        private readonly CategoryNodeModel _model;

        public CarPartsServiceCategoryViewModel(CategoryNodeModel model, bool isExpandable)
        {
            _model = model;
           // N0 uses the current culture's group separator, so 15000 km and 1 year give "15,000
           // {km or} 1 {years}" in an English culture. A null distance gives an empty first part
           // and a leading space.
           ServiceText = $"{_model.ServiceIntervalInKm?.ToString("N0")} {AppResources.CarPartsFindView_Service_KmOr} {_model.ServiceIntervalInYears} {AppResources.CarPartsFindView_Service_Years}";
          
        }

        public string Id => _model.CategoryId;
        public string Name => _model.CategoryName;
        public string ServiceText { get; }
        public string Image => AssetsHelper.GetLorderenCategoryImageUrl(_model.CategoryId);
        public IEnumerable<CategoryNodeModel> SubCategories => _model.SubCategories;
    }
}
