/*
 * Looks up a car by licence plate and turns the service result into a LorderenContext tagged with
 * the car type constant. The plate is stripped of spaces and matched against the plate pattern
 * before the lookup. Every failure path returns null: HTTP failures are shown to the user and
 * other exceptions are logged.
 */
using Flurl.Http;
using Polly;
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Store;
using GalaSoft.MvvmLight.Ioc;

namespace Brasavia.Mobile.App.Features.Car
{
    public static class CarHelper
    {
        public static string CarSearchPlaceHolder => Localizer.GetString(nameof(AppResources_Market_DK.PlaceHolder_LicensePlateNumber));

        /// <summary>
        /// Anchored, case-insensitive pattern with two forms: three letters, then two digits and a
        /// final letter or digit; or two letters, three digits and an optional two digits. An
        /// optional space or hyphen may sit between groups, but spaces are removed before matching,
        /// so only hyphens reach those separator slots.
        /// </summary>
        private static Regex _licensePlateRegex = new Regex(@"^([A-ZÅÄÖ]{3}(?: ?|-)([0-9]{2}[A-ZÅÄÖ0-9])|[A-ZÅÄÖ]{2}(?: ?|-)\d{3}(?: ?|-)(\d{2})?)$", RegexOptions.IgnoreCase);
        
        public const string LorderenType = "BIL";

        public static async Task<LorderenContext> GetCarAsync(
            string licensePlate,
            int marketId,
            string languageCode,
            CancellationToken cancellationToken = default,
            ILorderenService lorderenService = null)
        {
            try
            {
                if (lorderenService == null)
                    lorderenService = SimpleIoc.Default.GetInstance<ILorderenService>();

                var cleanLicensePlateRegNr = licensePlate.Replace(" ", "");
                // Match never returns null, so a plate that fails the pattern still reaches the
                // lookup with the unsuccessful match's value.
                var sanitizedLicensePlateRegNr = _licensePlateRegex.Match(cleanLicensePlateRegNr)?.Value;

                CarDto car = await lorderenService.GetCarInfoAsync(
                    sanitizedLicensePlateRegNr,
                    marketId,
                    languageCode,
                    cancellationToken).ConfigureAwait(false);

                if (car is null)
                    return null;

                var context = new LorderenContext
                {
                    LorderenType = LorderenType,
                    Ids = car.CarIds,
                    LicensePlate = car.LicensePlateNbr,
                    ModelName = car.NameOfTheCar,
                    ModelYear = car.ModelYear,
                    ImpulsionType = car.ImpulsionType,
                    PowerHp = car.PowerHp,
                };

                return context;
            }
            catch (FlurlHttpException)
            {
                await App.ShowWebServiceExceptionMessage();
                return null;
            }
            catch (Exception e)
            {
                ViewModelLocator.Logger.TrackError(e);
                return null;
            }
        }
    }
}
