/*
 * Describes the vehicle record that Newtonsoft.Json builds from a JSON payload, with JsonProperty
 * mapping each lowercase key to a property. Most values arrive as strings and must be parsed by
 * whoever uses them, numeric ones such as cylinder capacity, weight and power included. The nested
 * "calculatedModels" array becomes ExtendedCarServiceIntervalDto entries. Properties without an
 * attribute bind by their own name, and the one marked JsonIgnore is only ever filled by code.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class ExtendedCarDto
    {
        [JsonProperty("registrationnumber")]
        public string LicensePlateNbr { get; set; }

        [JsonProperty("typevehicleexcel")]
        public string NameOfTheCar { get; set; }

        [JsonProperty("bodywork")]
        public string ConstructionType { get; set; }

        [JsonProperty("motortype")]
        public string MotorType { get; set; }

        [JsonProperty("fueltype")]
        public string FuelType { get; set; }

        [JsonProperty("fueltypeprocess")]
        public string FuelTypeProcess { get; set; }

        [JsonProperty("impulsiontype")]
        public string ImpulsionType { get; set; }

        /// <summary>
        /// Number of cylinders in the engine
        /// </summary>
        [JsonProperty("cylinder")]
        public string Cylinder { get; set; }

        /// <summary>
        /// Cylinder capacity in cubic centimeters (cm3). Often written as ccm, cc or cm3. 2200 ccm is for example 2.2 litre.
        /// </summary>
        [JsonProperty("cylindercapacityccm")]
        public string CylinderCapacityCcm { get; set; }

        /// <summary>
        /// Year of manufactuting
        /// </summary>
        [JsonProperty("modelyear")]
        public string ModelYear { get; set; }

        /// <summary>
        /// Registration date
        /// </summary>
        [JsonProperty("regstrdate")]
        public string RegistrationDate { get; set; }

        /// <summary>
        /// Month and year manufactuted
        /// </summary>
        [JsonProperty("ribdatemonth")]
        public string MonthAndYearManufactured { get; set; }

        [JsonProperty("gearbox")]
        public string GearBox { get; set; }

        [JsonProperty("chassis")]
        public string ChassieNumber { get; set; }

        [JsonProperty("enginecode")]
        public string EngineCode { get; set; }

        [JsonProperty("groupcode")]
        public string GroupCode { get; set; }

        [JsonProperty("colour")]
        public string Color { get; set; }

        [JsonProperty("typeofvehicle")]
        public string TypeOfVehicle { get; set; }

        [JsonProperty("dimtire")]
        public string TireDimensions { get; set; }

        [JsonProperty("weightkg")]
        public string WeightKg { get; set; }

        /// <summary>
        /// The JSON key must match the payload exactly as written; changing its spelling in the
        /// attribute stops this value from binding.
        /// </summary>
        [JsonProperty("lenght")]
        public string Lenght { get; set; }

        /// <summary>
        /// The "mass" key lands here, apart from "weightkg", which fills WeightKg.
        /// </summary>
        [JsonProperty("mass")]
        public string MaxWeightKg { get; set; }

        /// <summary>
        /// A missing "in" key leaves this false.
        /// </summary>
        [JsonProperty("in")]
        public bool Imported { get; set; }

        [JsonProperty("kw")]
        public string PowerKw { get; set; }

        [JsonProperty("hp")]
        public string PowerHp { get; set; }

        [JsonProperty("carids")]
        public int[] CarIds { get; set; }

        /// <summary>
        /// Non-nullable: a missing key leaves 0, and a JSON null makes Newtonsoft throw instead of
        /// binding.
        /// </summary>
        [JsonProperty("milage")]
        public int LatestMilageInKm { get; set; }

        /// <summary>
        /// A missing key leaves DateTime.MinValue, which a caller can only tell from a real date by
        /// checking for it.
        /// </summary>
        [JsonProperty("milagedate")]
        public DateTime LatestMilageDate { get; set; }

        [JsonProperty("calculatedModels")]
        public IEnumerable<ExtendedCarServiceIntervalDto> ServiceIntervals { get; set; }

        [JsonProperty("colourcode")]
        public string[] ColorCodes { get; set; }

        /// <summary>
        /// This property and the next two have no attribute, so Newtonsoft binds them by property
        /// name, matching case-insensitively; a "brand" key also fills Brand.
        /// </summary>
        public string Brand { get; set; }

        public string Model { get; set; }

        public string InspectionPeriod { get; set; }

        [JsonIgnore]
        public string MonthAndYearManufacturedFriendlyName { get; set; }
    }

    public class ExtendedCarServiceIntervalDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string ServiceName { get; set; }

        /// <summary>
        /// Nullable, so an interval can have a distance, a deadline in years, both or neither.
        /// </summary>
        [JsonProperty("distance")]
        public int? ServiceIntervalInKm { get; set; }

        [JsonProperty("deadline")]
        public int? ServiceIntervalInYears { get; set; }

        /// <summary>
        /// Filled from the "facts" array; stays null when the key is absent.
        /// </summary>
        [JsonProperty("facts")]
        public List<int> PAXCategoryIds { get; set; }

        [JsonProperty("isrecommended")]
        public bool IsRecommended { get; set; }
    }
}
