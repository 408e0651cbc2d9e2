using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    /// <summary>
    /// Manufacturer entry for a selectable list, tagged with the LorderenType it belongs to.
    /// </summary>
    public class LorderenManufacturerDto : ListItemModel
    {
        public int ManufacturerId { get; set; }

        public string Name { get; set; }

        public string LorderenType { get; set; }

        public bool CommonBrand { get; set; }
    }
}
