/*
 * Constructs the find page by loading its markup, pointing the parent tab view model at its own
 * tab view model, and setting its find popup configuration.
 */
using System.Diagnostics.CodeAnalysis;
using Brasavia.Mobile.App.Common;
using AppShellViewModel = Brasavia.Mobile.App.Features.AppShell.AppShellViewModel;

namespace Brasavia.Mobile.App.Features.Find
{
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public partial class FindView : BaseContentPage<FindViewModel>
    {
        public FindView()
        {
            InitializeComponent();
            // This runs after InitializeComponent, so it copies TabViewModel as it stands once the
            // markup has loaded.
            ParentTabViewModel = TabViewModel;
            PopupConfiguration = PopupConfigurationUtilities.CreateFindPopupConfiguration();
        }
    }
}
