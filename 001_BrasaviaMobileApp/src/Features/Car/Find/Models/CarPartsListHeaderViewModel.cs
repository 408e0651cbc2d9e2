/*
 * Headers for the car-parts lists. Each subclass fills base properties in its constructor and
 * overrides Name, and the base Id returns Name, so a header's id is its displayed text. Main shows
 * the spare-parts title, with the plate when one is known. Sub shows the category name. Service
 * has two constructors: one marks a service header for a car brand, and the other marks an
 * actual-service header with distance and date. The flag each constructor sets decides its text.
 * Names built from two parts put a CR/LF line break before the plate.
 */
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Features.Car.Find.Models
{
    public class MainCarPartsListHeaderViewModel : CarPartsListHeaderViewModel
    {
        public MainCarPartsListHeaderViewModel(string licensePlateNo)
        {
            LicensePlateNo = licensePlateNo;
            IsActualServiceHeader = false;
            IsServiceHeader = false;
        }

        public override string Name
        {
            get
            {
                // With plate "AB12345" the text is the spare-parts title, a space, the "to" text,
                // a line break and "AB12345".
                if (!string.IsNullOrEmpty(LicensePlateNo))
                {
                    return AppResources.CarPartsFindView_SpareParts + " " + AppResources.CarPartsFindView_To + "\r\n" + LicensePlateNo;
                }
                else
                {
                    // Without a plate only the title is shown; a null resource becomes an empty
                    // string.
                    return AppResources.CarPartsFindView_SpareParts ?? "";
                }
            }
        }
    }

    public class SubCarPartsListHeaderViewModel : CarPartsListHeaderViewModel
    {
        public SubCarPartsListHeaderViewModel(string licensePlateNo, string categoryName)
        {
            LicensePlateNo = licensePlateNo;
            CategoryName = categoryName;
            IsActualServiceHeader = false;
            IsServiceHeader = false;
        }

        public override string Name
        {
            get
            {
                // A null category name is shown as an empty string.
                return CategoryName ?? "";
            }
        }
    }

    public class ServiceCarPartsListHeaderViewModel : CarPartsListHeaderViewModel
    {
        public ServiceCarPartsListHeaderViewModel(string licensePlateNo, string carBrand)
        {
            LicensePlateNo = licensePlateNo;
            CarBrand = carBrand;
            IsActualServiceHeader = false;
            IsServiceHeader = true;            
        }
       
        public ServiceCarPartsListHeaderViewModel(string licensePlateNo, string serviceDistance, string serviceDate)
        {
            LicensePlateNo = licensePlateNo;
            ServiceDistance = serviceDistance;
            ServiceDate = serviceDate;
            IsActualServiceHeader = true;
            IsServiceHeader = false;
        }
                                                            
        public override string Name
        {
            get
            {
                // Each constructor sets at most one of the two flags, so at most one branch
                // matches.
                if (IsServiceHeader)
                {
                    return AppResources.CarPartsFindView_ServiceHeader + "\r\n" + LicensePlateNo;
                }
                else if(IsActualServiceHeader)
                {
                    return AppResources.CarPartsFindView_ActualServiceFor + "\r\n" + LicensePlateNo;
                }

                // Reached only when both flags are false, which neither constructor here leaves.
                return null;
            }
        }
    }

    public class CarPartsListHeaderViewModel : ListItemMinimalBaseViewModel
    {
        /// <summary>
        /// Because Id follows Name, it changes with the plate or resource text and is null whenever
        /// Name is null.
        /// </summary>
        public string Id => Name;
        public virtual string Name { get; internal set; }
        public string CategoryName { get; internal set; }
        public string LicensePlateNo { get; internal set; }
        public string CarBrand { get; internal set; }
        public bool IsActualServiceHeader { get; internal set; }
        public bool IsServiceHeader { get; internal set; }
        public string ServiceDistance { get; internal set; }
        public string ServiceDate { get; internal set; }
    }
}
