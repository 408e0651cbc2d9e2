/*
 * Category view model with an optional id, a name and an optional set of subcategory nodes.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;

namespace Brasavia.Mobile.App.Features.Car.Find.Models
{
    public interface ICarPartsCategoryViewModel
    {
        public string? Id { get; }
        public string Name { get; }
        public IEnumerable<CategoryNodeModel>? SubCategories { get; }
    }
}
