/*
 * Code-behind whose XAML markup is compiled at build time and loaded by its constructor.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Discover {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    // ReSharper disable once UnusedMember.Global
    public partial class DiscoverView
    {
        public DiscoverView() {
            // Creates the elements declared in XAML, which are unavailable before this call.
            InitializeComponent();
        }
    }
}
