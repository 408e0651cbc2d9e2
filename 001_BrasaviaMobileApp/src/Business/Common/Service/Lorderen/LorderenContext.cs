/*
 * Gathers the current vehicle selection: licence plate, brand, model and type names, manufacturer
 * id, power, drive, car ids and years.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class LorderenContext
    {
        public string LorderenType { get; set; }
        public string LicensePlate { get; set; }
        public string BrandName { get; set; }
        public string ModelName { get; set; }
        public string TypeName { get; set; }
        public int ManufacturerId { get; set; }
        public string PowerHp { get; set; }
        public string ImpulsionType { get; set; }
        public IEnumerable<int> Ids { get; set; }
        /// <summary>
        /// Construction years are nullable ints, while ModelYear is kept as text.
        /// </summary>
        public int? YearOfConstructionFrom { get; set; }
        public int? YearOfConstructionTo { get; set; }
        public string ModelYear { get; set; }
    }
}
