/*
 * Holds linking information: a description plus a list of criteria, each criterion an id, a
 * description and a value.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class LinkingInformation
    {
        public string LinkingDescription { get; set; }
        public List<LinkageCriterion> LinkageCriteria { get; set; }
    }

    public class LinkageCriterion
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string Value { get; set; }
    }
}
