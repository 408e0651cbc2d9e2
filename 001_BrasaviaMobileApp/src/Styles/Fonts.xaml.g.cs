#pragma warning disable 1591

namespace Brasavia.Mobile.App.Styles {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Styles\\Fonts.xaml")]
    public partial class Fonts : global::Xamarin.Forms.ResourceDictionary {
        
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(Fonts));
        }
    }
}
#pragma warning restore 1591
