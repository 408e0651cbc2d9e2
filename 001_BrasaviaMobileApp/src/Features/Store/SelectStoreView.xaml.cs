/*
 * Code-behind for a page tied by type to SelectStoreViewModel through BaseContentPage; its only
 * work is loading its XAML layout.
 */
using System.Diagnostics.CodeAnalysis;
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Store
{
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    [SuppressMessage("ReSharper", "ArrangeThisQualifier")]
    public partial class SelectStoreView : BaseContentPage<SelectStoreViewModel>
    {
        public SelectStoreView()
        {
            // Builds the controls declared in the matching XAML; named elements stay null until
            // this runs.
            this.InitializeComponent();
        }
    }
}
