/*
 * Shapes one model entry and one type entry for a vehicle selection: a model groups several car
 * ids, while a type maps to a single car id.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Business.Common.Service.Product;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class LorderenCarModelDto
    {
        public string ModelName { get; set; }
        public string PowerHp { get; set; }
        public string FuelType { get; set; }
        /// <summary>
        /// Construction years are nullable, so an unknown start or end year stays null rather than
        /// zero.
        /// </summary>
        public int? YearOfConstructionFrom { get; set; }
        public int? YearOfConstructionTo { get; set; }
        public IEnumerable<int> CarIds { get; set; }
    }

    public class LorderenCarTypeDto
    {
        public string TypeName { get; set; }
        public string PowerHp { get; set; }
        public string ImpulsionType { get; set; }
        public int? YearOfConstructionFrom { get; set; }
        public int? YearOfConstructionTo { get; set; }
        public int CarId { get; set; }
    }
}
