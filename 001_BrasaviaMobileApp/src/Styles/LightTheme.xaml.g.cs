#pragma warning disable 1591

using System.Reflection;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Styles {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Styles\\LightTheme.xaml")]
    public partial class LightTheme : global::Xamarin.Forms.ResourceDictionary {
        
        public LightTheme() {
            this.InitializeComponent();
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            if (global::Xamarin.Forms.Internals.ResourceLoader.IsEnabled && global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery {AssemblyName = typeof(LightTheme).GetTypeInfo().Assembly.GetName(), ResourcePath = "Styles/LightTheme.xaml", Instance = this})) {
                this.__InitComponentRuntime();
                return;
            }
            if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(base.GetType()) != null) {
                this.__InitComponentRuntime();
                return;
            }
            var PageBackgroundColor = Color.FromRgba(248,248,248,255);
            var PrimaryColor = Color.FromRgba(255,255,255,255);
            var PrimaryTextColor = Color.FromRgba(0,0,0,255);
            var SecondaryTextColor = Color.FromRgba(75,75,75,255);
            var PlaceholderTextColor = Color.FromRgba(134,134,134,255);
            var LightestAccentColor = Color.FromRgba(243,250,254,255);
            var LightAccentColor = Color.FromRgba(229,243,251,255);
            var AccentColor = Color.FromRgba(0,169,224,255);
            var DarkAccentColor = Color.FromRgba(0,113,185,255);
            var SelectedColor = Color.FromRgba(241,249,253,255);
            var PressedColor = Color.FromRgba(204,204,204,255);
            var SeparatorColor = Color.FromRgba(222,222,220,255);
            var BorderColor = Color.FromRgba(222,222,220,255);
            var DeleteColor = Color.FromRgba(204,0,0,255);
            var LightDeleteColor = Color.FromRgba(255,239,244,255);
            var TransparentColor = Color.Transparent;
            var NavigationBarBackgroundColor = Color.FromRgba(255,255,255,255);
            var NavigationBarForegroundColor = Color.FromRgba(0,113,185,255);
            var NavigationBarTitleColor = Color.FromRgba(0,113,185,255);
            var NavigationBarBorderColor = Color.FromRgba(0,0,0,255);
            var TabBarBackgroundColor = Color.FromRgba(249,249,249,255);
            var TabBarForegroundColor = Color.FromRgba(0,113,185,255);
            var TabBarUnselectedColor = Color.FromRgba(75,75,75,255);
            var TabBarTitleColor = Color.FromRgba(0,113,185,255);
            var TabBarBadgeColor = Color.FromRgba(0,169,224,255);
            var TabBarBadgeTextColor = Color.FromRgba(255,255,255,255);
            var TabBarBorderGradientTopColor = Color.FromRgba(222,222,220,255);
            var TabBarBorderGradientBottomColor = Color.FromRgba(255,255,255,255);
#line 2 "Styles\\LightTheme.xaml"
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(this, new global::System.Uri("Styles\\LightTheme.xaml;assembly=Brasavia.Mobile.App", global::System.UriKind.RelativeOrAbsolute), 2, 2);
#line default
            var __nameScope = new global::Xamarin.Forms.Internals.NameScope();
            this.Add("PageBackgroundColor", PageBackgroundColor);
            this.Add("PrimaryColor", PrimaryColor);
            this.Add("PrimaryTextColor", PrimaryTextColor);
            this.Add("SecondaryTextColor", SecondaryTextColor);
            this.Add("PlaceholderTextColor", PlaceholderTextColor);
            this.Add("LightestAccentColor", LightestAccentColor);
            this.Add("LightAccentColor", LightAccentColor);
            this.Add("AccentColor", AccentColor);
            this.Add("DarkAccentColor", DarkAccentColor);
            this.Add("SelectedColor", SelectedColor);
            this.Add("PressedColor", PressedColor);
            this.Add("SeparatorColor", SeparatorColor);
            this.Add("BorderColor", BorderColor);
            this.Add("DeleteColor", DeleteColor);
            this.Add("LightDeleteColor", LightDeleteColor);
            this.Add("TransparentColor", TransparentColor);
            this.Add("NavigationBarBackgroundColor", NavigationBarBackgroundColor);
            this.Add("NavigationBarForegroundColor", NavigationBarForegroundColor);
            this.Add("NavigationBarTitleColor", NavigationBarTitleColor);
            this.Add("NavigationBarBorderColor", NavigationBarBorderColor);
            this.Add("TabBarBackgroundColor", TabBarBackgroundColor);
            this.Add("TabBarForegroundColor", TabBarForegroundColor);
            this.Add("TabBarUnselectedColor", TabBarUnselectedColor);
            this.Add("TabBarTitleColor", TabBarTitleColor);
            this.Add("TabBarBadgeColor", TabBarBadgeColor);
            this.Add("TabBarBadgeTextColor", TabBarBadgeTextColor);
            this.Add("TabBarBorderGradientTopColor", TabBarBorderGradientTopColor);
            this.Add("TabBarBorderGradientBottomColor", TabBarBorderGradientBottomColor);
        }
        
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(LightTheme));
        }
    }
}
#pragma warning restore 1591
