/*
 * A shell tab with separate per-platform icons: setting AndroidIcon also sets the tab's Icon,
 * while IOSIcon is only kept as a string.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.AppShell {
    public class CustomTab : Tab {
        private ImageSource _androidIcon;

        public CustomTab()
        {
        }

        public ImageSource AndroidIcon
        {
            get
            {
                return _androidIcon;
            }

            set
            {
                _androidIcon = value;
                Icon = value;
            }
        }
        public string IOSIcon { get; set; }
    }
}
