/*
 * Builds a data template that shows each item as an OpenDocumentButton whose binding context is
 * that item.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Document;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
	public partial class ReceiptView : BaseContentPage<ReceiptViewModel>
	{
		private static DataTemplate CreateDocumentTemplate()
		{
			return new DataTemplate(() =>
			{
				var button = new OpenDocumentButton();
				// The "." path binds the whole item, not one of its properties, as the button's
				// context.
				button.SetBinding(BindingContextProperty, new Binding("."));
				return button;
			});
		}
	}
}
