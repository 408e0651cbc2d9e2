using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Find.Filter
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterControl : ContentView
    {
        public FilterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to the localized sort label, read once when the type initializes, so later
        /// culture changes leave this default unchanged.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(String), typeof(FilterControl),
                Common.Service.Localization.AppResources.Common_Sort);

        public String Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
