/*
 * Turns product property records into the name/value rows of a specifications list. Refresh sorts
 * them, formats each row, then swaps them into Items on the UI thread and marks the view model
 * loaded.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Styles;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using System.Collections.Generic;

using System.Linq;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class SpecificationItem : PyjamasListItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class SpecificationsViewModel : MinimalBaseViewModel
    {
        public PyjamasObservableRangeCollection<SpecificationItem> Items { get; }

        public SpecificationsViewModel()
        {
            Items = new PyjamasObservableRangeCollection<SpecificationItem>(StyleHelper.BrasaviaGreyLight2Color, StyleHelper.BrasaviaWhiteColor);
        }


        public void Refresh(IEnumerable<PropertyDto> properties)
        {

            // Null or empty input returns early, keeping the previous rows and IsLoaded unchanged.
            if (properties == null || !properties.Any())
                return;

            // Header rows get a null Value. Other rows join value, unit and free text with spaces,
            // so 12, "kg" and a null free text give "12 kg ".
            var items = properties.OrderBy(x => x.SortOrder).Select(x => new SpecificationItem
            {
                Name = x.Name,
                Value = x.IsHeader ? null : $"{x.Value} {x.Unit} {x.AdditionalFreetextValue}"
            });

            if (!items.Any())
                return;

            // The query is lazy, so it is evaluated on the UI thread inside ClearAndAdd. IsLoaded
            // is set only after the rows are replaced.
            Dispatcher.RunOnUiThread(()=>
            {
                Items.ClearAndAdd(items);
                IsLoaded = true;
            });
           
            
        }
    }
}
