/*
 * Forms a category tree: each node nests child nodes of the same type and lists articles
 * identified by a string id.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class Lorderen2CategoryTreeDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<Lorderen2CategoryTreeDTO> Children { get; set; }
        public List<Lorderen2Article> Articles { get; set; }
    }

    public class Lorderen2Article
    {
        public string Id { get; set; }
    }
}
