/*
 * Builds the receipts list's section header template: a grey, 32-unit sub-header whose title binds
 * to the bound item's Title, wrapped in a cell that hides selection highlighting.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
	public partial class ReceiptsView : BaseContentPage<ReceiptsViewModel>
	{
		/// <summary>
		/// Each read of this property creates a new template instance.
		/// </summary>
		private DataTemplate SectionHeaderTemplate => new DataTemplate(() =>
		{
			var header = new SubHeaderSection
			{
				BackgroundColor = (Color)Application.Current.Resources["BrasaviaGreyLightColor"],
				HeightRequest = 32d
			};
			header.SetBinding(SubHeaderSection.TitleProperty, "Title");

			var cell = new CustomViewCell();
			cell.SetValue(CustomViewCell.HideSelectionProperty, true);
			cell.View = header;
			return cell;
		});
	}
}
