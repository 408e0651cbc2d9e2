/*
 * Shows an action sheet on a page with a title, cancel, destruction and extra buttons, returning a
 * string.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Service.ActionSheet
{
    public interface IActionSheetService
    {
        public Task<string> DisplayActionSheet(Page p, string title, string cancel, string destruction, params string[] buttons);
    }
}
