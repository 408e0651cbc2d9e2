/*
 * Ties an integer id to a list of linking information entries.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class Lorderen2ArticleMappingDTO
    {
        public int Id { get; set; }
        public List<LinkingInformation> LinkingInformation { get; set; }
    }
}
