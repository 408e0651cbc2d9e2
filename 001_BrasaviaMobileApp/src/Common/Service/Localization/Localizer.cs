/*
 * Resolves UI text from embedded resource sets: one general set and one per market. GetString
 * returns the key itself when no entry exists, and a market lookup falls back to the general set
 * on a miss. The two XAML markup extensions call it with their Text key and then apply optional
 * casing. They differ only in whether the market set is asked first.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reflection;
using System.Resources;

namespace Brasavia.Mobile.App.Common.Service.Localization
{
    public class Localizer
    {
        private const string ResourceId = "Brasavia.Mobile.App.Common.Service.Localization.AppResources";
        private const string ResourceId_Market_SE = "Brasavia.Mobile.App.Common.Service.Localization.AppResources_Market_SE";
        private const string ResourceId_Market_NO = "Brasavia.Mobile.App.Common.Service.Localization.AppResources_Market_NO";
        private const string ResourceId_Market_FI = "Brasavia.Mobile.App.Common.Service.Localization.AppResources_Market_FI";
        private const string ResourceId_Market_DK = "Brasavia.Mobile.App.Common.Service.Localization.AppResources_Market_DK";

        /// <summary>
        /// Each manager is created on first use and shared afterwards, so a market manager is only
        /// built once a lookup selects that market.
        /// </summary>
        private static Lazy<ResourceManager> ResManager = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId, typeof(Localizer).GetTypeInfo().Assembly));
        private static Lazy<ResourceManager> ResManager_Market_SE = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId_Market_SE, typeof(Localizer).GetTypeInfo().Assembly));
        private static Lazy<ResourceManager> ResManager_Market_NO = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId_Market_NO, typeof(Localizer).GetTypeInfo().Assembly));
        private static Lazy<ResourceManager> ResManager_Market_FI = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId_Market_FI, typeof(Localizer).GetTypeInfo().Assembly));
        private static Lazy<ResourceManager> ResManager_Market_DK = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId_Market_DK, typeof(Localizer).GetTypeInfo().Assembly));

        public static string GetString(string key, bool marketSpecific = false)
        {
            if (key == null)
            {
                return string.Empty;
            }

            string result;
            if (marketSpecific)
            {
                // Markets 1 to 4 pick the SE, NO, FI and DK sets, and a missing entry in the
                // chosen set yields the key.
                switch (ViewModelLocator.Settings.SelectedMarket)
                {
                    case 1:
                        result = ResManager_Market_SE.Value.GetString(key) ?? key;
                        break;
                    case 2:
                        result = ResManager_Market_NO.Value.GetString(key) ?? key;
                        break;
                    case 3:
                        result = ResManager_Market_FI.Value.GetString(key) ?? key;
                        break;
                    case 4:
                        result = ResManager_Market_DK.Value.GetString(key) ?? key;
                        break;
                    // Any other market value returns an empty string, because an empty result
                    // differs from any non-empty key and so skips the general lookup.
                    default:
                        result = string.Empty;
                        break;
                }
                // Equality with the key marks a miss. For example, market 2 with key "Title"
                // absent from the NO set gives "Title", so the general set is asked next. A market
                // entry whose text equals its key is treated the same way.
                if (result.Equals(key, StringComparison.Ordinal))
                {
                    result = ResManager.Value.GetString(key) ?? key;
                }
            }
            else
            {
                result = ResManager.Value.GetString(key) ?? key;
            }

            return result;            
        }
    }

    /// <summary>
    /// ContentProperty lets XAML pass the key without naming the Text property.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }
        public string StringCase { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return string.Empty;
            }

            // The text is looked up once when the XAML is loaded, so later market or culture
            // changes do not update the element.
            var translation = Localizer.GetString(Text);

            // StringCase matches "upper" or "lower" in any letter case, and any other value leaves
            // the translation unchanged.
            if (!string.IsNullOrEmpty(StringCase))
            {
                if (StringCase.ToUpper().Equals("UPPER"))
                {
                    translation = translation.ToUpper();
                }
                else if (StringCase.ToUpper().Equals("LOWER"))
                {
                    translation = translation.ToLower();
                }
            }

            return translation;
        }
    }

    [ContentProperty("Text")]
    public class TranslateMarketSpecificExtension : IMarkupExtension
    {
        public string Text { get; set; }
        public string StringCase { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return string.Empty;
            }

            // Works as TranslateExtension does, except that the selected market's set is asked
            // first.
            var translation = Localizer.GetString(Text, true);
            
            if (!string.IsNullOrEmpty(StringCase))
            {
                if (StringCase.ToUpper().Equals("UPPER"))
                {
                    translation = translation.ToUpper();
                }
                else if (StringCase.ToUpper().Equals("LOWER"))
                {
                    translation = translation.ToLower();
                }
            }

            return translation;
        }
    }
}
