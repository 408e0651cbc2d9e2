/*
 * Picks the list item template by the running platform: Android gets its own template, while every
 * other platform, not just iOS, gets the iOS one.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Find.Controls
{
    public class PlatformSpecificDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AndroidDataTemplate { get; set; }
        public DataTemplate iOSDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                return AndroidDataTemplate;
            }

            return iOSDataTemplate;
        }
    }
}
