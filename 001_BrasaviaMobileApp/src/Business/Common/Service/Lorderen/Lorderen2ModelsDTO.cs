/*
 * Holds a model's id, name and production span; unset dates stay DateTime.MinValue.
 */
using System;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class Lorderen2ModelsDTO
    {
        public int ExternalId { get; set; }
        public string Name { get; set; }
        public DateTime ProductionStart { get; set; }
        public DateTime ProductionEnd { get; set; }
    }
}
