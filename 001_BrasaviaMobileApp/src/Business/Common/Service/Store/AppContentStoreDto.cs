/*
 * Extends the store record with app content: app and web descriptions, a main image, inspiration
 * images, and a café intro with its images.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Store
{
    public class AppContentStoreDto : StoreDto
    {
        public string AppDescription { get; set; }

        public string WebDescription { get; set; }

        public string Image { get; set; }

        public IEnumerable<string> InspirationImages { get; set; }

        public string CafeIntro { get; set; }

        public IEnumerable<string> CafeImages { get; set; }
    }
}
