/*
 * Holds two settable DataTemplate properties, one named for Android and one for iOS.
 */
using System.Runtime.CompilerServices;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.AppShell;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Brasavia.Mobile.App.Features.Find.Controls
{
    public class PlatformSpecificDataTemplateSelector
    {
        /// <summary>
        /// Stays null until assigned, since no default template is set here.
        /// </summary>
        public DataTemplate AndroidDataTemplate { get; set; }

        public DataTemplate iOSDataTemplate { get; set; }
    }
}
