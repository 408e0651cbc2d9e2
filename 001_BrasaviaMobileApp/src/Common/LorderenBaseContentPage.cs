/*
 * Recolors the native status bar while a derived page is visible: blue when it appears, white when
 * it disappears, each set before the base lifecycle handler runs.
 */
using Brasavia.Mobile.App.Styles;

namespace Brasavia.Mobile.App.Common
{
    public abstract class LorderenBaseContentPage<T> : BaseContentPage<T>
        where T : PageBaseViewModel
    {

        protected override void OnAppearing()
        {
            ViewModelLocator.NativeUIService.ChangeStatusBar(true, true, StyleHelper.BrasaviaBlueCarmcColor);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            ViewModelLocator.NativeUIService.ChangeStatusBar(false, false, StyleHelper.BrasaviaWhiteColor);
            base.OnDisappearing();
        }
    }
}
