/*
 * Flattens grouped home settings into a single list: an item with no Tile counts as a header, and
 * the selector uses that to choose HeaderDataTemplate or TileDataTemplate.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public class FakeGroupedListItem : ListItemMinimalBaseViewModel
    {
        public bool IsHeader => Tile == null;

        public string Header { get; set; }
        
        public HomeSettingsTileViewModel Tile { get; set; }
    }

    public class HomeSettingsDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate HeaderDataTemplate { get; set; }
        public DataTemplate TileDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items of any other type get no template (null).
            if (!(item is FakeGroupedListItem groupHeader))
                return null;

            return groupHeader.IsHeader ? HeaderDataTemplate : TileDataTemplate;
        }
    }
}
