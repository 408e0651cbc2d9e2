/*
 * Describes a product with its article id, the vehicle models it fits and its attributes, each
 * attribute a name, value and type tied to a product id.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class McLorderenProductDto
    {
        public int ProductId { get; set; }
        public string ArticleId { get; set; }
        public IEnumerable<McModelDto> Models { get; set; }
        public IEnumerable<LorderenAttributeDto> Attributes { get; set; }
    }

    public class McModelDto
    {
        public string ModelDesignation { get; set; }
        /// <summary>
        /// These years are plain ints, so a missing year reads as zero.
        /// </summary>
        public int YearOfConstructionFrom { get; set; }
        public int YearOfConstructionTo { get; set; }
    }

    public class LorderenAttributeDto
    {
        public int ProductId { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string AttributeType { get; set; }
    }
}
