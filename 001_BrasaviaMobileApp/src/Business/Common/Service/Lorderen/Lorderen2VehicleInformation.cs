/*
 * Describes one vehicle's identity, production span, body, drive, fuel and engine data as plain
 * settable properties.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class Lorderen2VehicleInformation
    {
        public int Id { get; set; }
        public string Manufacturer { get; set; }
        public string ModelName { get; set; }
        /// <summary>
        /// ProducedFrom and ProducedTo are strings, so any date parsing or comparison falls to the
        /// caller.
        /// </summary>
        public string ProducedFrom { get; set; }
        public string ProducedTo { get; set; }
        public string Description { get; set; }
        public string ModelSeriesName { get; set; }
        public string Drive { get; set; }
        public string Body { get; set; }
        public int Valves { get; set; }
        public string FuelMixtureFormation { get; set; }
        public string Fuel { get; set; }
        public int FuelTypeId { get; set; }
        public string Engine { get; set; }
        public int Cylinders { get; set; }
        /// <summary>
        /// Displacement is held twice, in cubic centimetres and in litres, and nothing here derives
        /// one from the other: 1998 and 2.0 must both be set.
        /// </summary>
        public decimal CylinderVolumeCc { get; set; }
        public decimal CylinderVolumeLiters { get; set; }
        public List<string> MotorCodes { get; set; }
        public string VinNumber { get; set; }
        public int ModelYear { get; set; }
    }
}
