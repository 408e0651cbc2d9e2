/*
 * Loads the language-specific MyBrasavia inline SVG through the IAssetLocator service. It returns
 * either the markup, raw or recolored, or the width of the parsed image. Each method fills the
 * language code into the location template and then reads that asset's content.
 */
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using System;
using Brasavia.Mobile.App.Services;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Common.Controls.Svg
{
    public static class AssetsHelper
    {
        #region Properties

        private static SettingsService Settings => App.AppShell.Settings;

        #endregion

        #region MyBrasavia
        public static string GetMyBrasaviaWhiteInlineImage(string languageCode)
        {
            // String.Format runs after GetLocation, so the locator receives the template and the
            // language code replaces whatever {0} remains in the returned location.
            string assetLocation = IoC.IoC.Get<IAssetLocator>().GetLocation("{0}.MyBrasaviaInlineImage.svg");
            string assetValue = IoC.IoC.Get<IAssetLocator>().GetContentValue(String.Format(assetLocation, languageCode));
            // Every exact occurrence of "#D33D3F" becomes white; Replace is case-sensitive, so a
            // lowercase "#d33d3f" would stay unchanged.
            return assetValue.Replace("#D33D3F", "#ffffff");
        }

        public static string GetMyBrasaviaBlueInlineImage(string languageCode)
        {
            string assetLocation = IoC.IoC.Get<IAssetLocator>().GetLocation("{0}.MyBrasaviaInlineImage.svg");
            return IoC.IoC.Get<IAssetLocator>().GetContentValue(String.Format(assetLocation, languageCode));
        }

        public static double GetMyBrasaviaBlueInlineImageWidth(string languageCode) 
        {
            string assetLocation = IoC.IoC.Get<IAssetLocator>().GetLocation("{0}.MyBrasaviaInlineImage.svg");
            string assetValue = IoC.IoC.Get<IAssetLocator>().GetContentValue(String.Format(assetLocation, languageCode));

            // The width is read from the unrecolored markup, the same asset the white variant is
            // built from.
            var image = SKSvg.CreateImage(assetValue);

            return image.Width;
        }

        #endregion
    }
}
