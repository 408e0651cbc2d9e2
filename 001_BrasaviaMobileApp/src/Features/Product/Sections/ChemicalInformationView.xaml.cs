/*
 * Code-behind for a XAML-compiled view that adds a bindable ExpandMode setting, so markup or
 * bindings can choose how it expands.
 */
using Brasavia.Mobile.App.Common.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Sections;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ChemicalInformationView
{
    /// <summary>
    /// Registered as a BindableProperty so bindings and styles can set it; ExpandInline applies
    /// until something assigns another value.
    /// </summary>
    public static readonly BindableProperty ExpandModeProperty =
        BindableProperty.Create(nameof(ExpandMode), typeof(ExpandMode), typeof(ChemicalInformationView),
            ExpandMode.ExpandInline);

    public ChemicalInformationView()
    {
        // Builds the compiled XAML; named elements exist only after this runs.
        InitializeComponent();
    }

    /// <summary>
    /// Goes through GetValue/SetValue so bound values and change notifications stay in sync.
    /// </summary>
    public ExpandMode ExpandMode { get => (ExpandMode)GetValue(ExpandModeProperty); set => SetValue(ExpandModeProperty, value); }
}
