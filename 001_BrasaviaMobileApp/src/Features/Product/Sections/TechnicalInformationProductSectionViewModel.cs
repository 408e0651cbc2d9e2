/*
 * Turns product property records into name/value rows sorted by SortOrder, then replaces the bound
 * collection's contents on the UI thread and marks the section loaded.
 */
using System.Threading;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Styles;
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
	public class TechnicalInformationProductSectionViewModel : ListItemMinimalBaseViewModel
	{
		public TechnicalInformationProductSectionViewModel()
		{
			Items = new PyjamasObservableRangeCollection<TechnicalInformationProductItem>(StyleHelper.BrasaviaGreyLight2Color, StyleHelper.BrasaviaWhiteColor);
		}

		public PyjamasObservableRangeCollection<TechnicalInformationProductItem> Items { get; }

		public void RefreshData(IEnumerable<PropertyDto> properties, CancellationToken cancellationToken)
		{
			// Null or empty input leaves the existing rows and IsLoaded unchanged.
			if (properties == null || !properties.Any())
				return;

			var viewModels =
				from property in properties.OrderBy(x => x.SortOrder)
				select new TechnicalInformationProductItem
				{
					// Header rows get a null value; other rows join value, unit and free text with
					// spaces, so "5", "kg", "" gives "5 kg ".
					Name = property.Name,
					Value = property.IsHeader ? null : property.Value + " " + property.Unit + " " + property.AdditionalFreetextValue
				};

			if (!viewModels.Any())
				return;

			// The query is deferred, so it runs again inside this callback.
			Dispatcher.RunOnUiThread(
				() =>
				{
					Items.ClearAndAdd(viewModels);
					IsLoaded = true;
				});
		}

	}
}
