using System;
using System.Linq;

namespace Brasavia.Mobile.App.Common.Controls.Svg
{
    public static class AssetsHelper
    {
        private const string Placeholder = "resource://Brasavia.Mobile.App.Assets.LorderenCategories.Placeholder.png";


        /// <summary>
        /// Ids are compared exactly by the category image lookup below, so different casing or
        /// extra whitespace falls back to the placeholder.
        /// </summary>
        private static readonly string[] ValidLorderenCategories =
        {
            "1000015097", "1000015161", "1000015212", "1000015246", "1000015260", "1000015802", "1000015803",
            "1000015804", "1000015805", "1000015806", "1000015807", "1000015808", "1000015809", "1000015811",
            "1000015812", "1000015813", "1000015814", "1000015815", "1000015823", "1000015824", "1000015825",
            "1000015827", "1000015829", "1000016560", "1000016640", "AirFilter", "BrakeFluid", "CoolingFluid",
            "CoupeFilter", "FuelFilter", "OilChangeAndFilters", "SparkPlugs", "TimingBelt"
        };

        /// <summary>
        /// The language is upper-cased into the name, so "sv" gives
        /// "Logotypes.logo__mybrasavia--inline--SV--white.svg"; a null language throws on ToUpper.
        /// </summary>
        public static string GetMyBrasaviaWhiteInlineImage(string language)
        {
            return "Logotypes.logo__mybrasavia--inline--" + language.ToUpper() + "--white.svg";
        }

        /// <summary>
        /// Same pattern as the white variant without the "--white" suffix, so "fi" gives
        /// "Logotypes.logo__mybrasavia--inline--FI.svg".
        /// </summary>
        public static string GetMyBrasaviaBlueInlineImage(string language)
        {
            return "Logotypes.logo__mybrasavia--inline--" + language.ToUpper() + ".svg";
        }

        public static string GetLorderenCategoryImageUrl(string categoryId)
        {
            // Exact, case-sensitive match; unknown or null ids get the PNG placeholder, while
            // listed ids map to a JPG, e.g. "TimingBelt" gives "...LorderenCategories.TimingBelt.jpg".
            if (!ValidLorderenCategories.Contains(categoryId))
                return Placeholder;

            return "resource://Brasavia.Mobile.App.Assets.LorderenCategories." + categoryId + ".jpg";
        }

        /// <summary>
        /// Only prefixes the id; nothing checks that such a resource exists.
        /// </summary>
        public static string MakeFilePathToAssets(string resourceId)
        {
            return "Brasavia.Mobile.App.Assets." + resourceId;
        }

        public static double GetMyBrasaviaBlueInlineImageWidth(string language)
        {
            // Matching ignores case, so "EN" gives 161.8; an unlisted language such as "de" falls
            // through to 218, the same as sv and nb, while null throws.
            switch (language.ToLower())
            {
                case "sv": return 218;
                case "nb": return 218;
                case "fi": return 241;
                case "da": return 209;
                case "en": return 161.8;
            }

            return 218;
        }
    }
}
