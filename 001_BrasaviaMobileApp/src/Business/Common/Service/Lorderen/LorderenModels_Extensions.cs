/*
 * List item types for choosing a manufacturer model, which carries several car ids, and a type,
 * which carries one car id with its drive, power and construction years.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class LorderenManufacturerModelModel : ListItemModel
    {
        public int ModelId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// CarIds stays null until assigned.
        /// </summary>
        public IEnumerable<int> CarIds { get; set; }
    }

    /// <summary>
    /// List item for one type, mirroring LorderenCarTypeDto field for field.
    /// </summary>
    public class LorderenManufacturerTypeModel : ListItemModel
    {
        public string Name { get; set; }
        public int CarId { get; set; }
        public string ImpulsionType { get; set; }
        public string PowerHp { get; set; }
        public int? YearOfConstructionFrom { get; set; }
        public int? YearOfConstructionTo { get; set; }
    }
}
