using System.Collections.Generic;
using Brasavia.Mobile.App.Business.Common.Service.Product;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    /// <summary>
    /// Product extended with fitment attributes. These are kept in two lists by how they were
    /// matched, so callers can tell the two sources apart.
    /// </summary>
    public class LorderenProductModel : ProductModel
    {
        public bool IsLorderenUniversal { get; set; }

        /// <summary>
        /// Attributes matched by modelID
        /// </summary>
        public IEnumerable<LorderenAttributeDto> ModelAttributes { get; set; }

        /// <summary>
        /// Attributes matched by articlenumber
        /// </summary>
        public IEnumerable<LorderenAttributeDto> ArticleAttributes { get; set; }
    }
}
