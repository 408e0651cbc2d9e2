/*
 * Plain data holders for extended car details: brand, manufacture date text, latest mileage and
 * when it was read, the car's name, and a list of free-form name/value properties.
 */
using System;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    public class ExtendedCarInfoModel
    {
        public string Brand { get; set; }
        public string MonthAndYearManufacturedFriendlyName { get; set; }
        public int LatestMilageInKm { get; set; }
        public DateTime LatestMilageDate { get; set; }
        public string NameOfTheCar { get; set; }
        public IEnumerable<ExtendedCarInfoPropertyModel> Properties { get; set; }
    }

    public class ExtendedCarInfoPropertyModel
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
