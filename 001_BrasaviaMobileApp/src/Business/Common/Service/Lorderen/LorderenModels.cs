/*
 * Defines a vehicle record with registration, engine, body and weight data, a result pairing
 * categories with products, and a recursive category node. CarDto keeps nearly every value as
 * text; only the import flag and the car ids are typed values.
 */
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Xml.Serialization;
using Brasavia.Mobile.App.Business.Common.Service.Product;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class CarDto
    {
        public string LicensePlateNbr { get; set; }

        public string NameOfTheCar { get; set; }

        public string ConstructionType { get; set; }

        public string MotorType { get; set; }

        public string FuelType { get; set; }

        public string FuelTypeProcess { get; set; }

        public string ImpulsionType { get; set; }

        public string Cylinder { get; set; }

        public string CylinderCapacityCcm { get; set; }

        /// <summary>
        /// ModelYear, dates, power and weights are strings, so any numeric or date use needs
        /// parsing by the consumer.
        /// </summary>
        public string ModelYear { get; set; }

        public string RegistrationDate { get; set; }

        public string MonthAndYearManufactured { get; set; }

        public string GearBox { get; set; }

        public string ChassieNumber { get; set; }

        public string EngineCode { get; set; }

        public string GroupCode { get; set; }

        public string Color { get; set; }

        public string TypeOfVehicle { get; set; }

        public string TireDimensions { get; set; }

        public string WeightKg { get; set; }

        public string Lenght { get; set; }

        public string MaxWeightKg { get; set; }

        public bool Imported { get; set; }

        public string PowerKw { get; set; }

        public string PowerHp { get; set; }

        /// <summary>
        /// CarIds is an array that stays null until assigned.
        /// </summary>
        public int[] CarIds { get; set; }
    }

    public class LorderenResultModel
    {
        public IEnumerable<CategoryNodeModel> Categories { get; set; }
        public IEnumerable<ProductModel> Products { get; set; }
    }

    public class CategoryNodeModel
    {
        public string CategoryId { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// SubCategories nests nodes of the same type, so a category can reach any depth; a leaf
        /// may hold null or an empty sequence.
        /// </summary>
        public IEnumerable<CategoryNodeModel> SubCategories { get; set; }
        public int? ServiceIntervalInKm { get; set; }
        public int? ServiceIntervalInYears { get; set; }
    }
}
