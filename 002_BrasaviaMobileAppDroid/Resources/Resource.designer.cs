// The app's resource ids, written by hand in the form aapt generates (the ids of layouts, views, strings,
// styles and mipmaps under Resources/, and AppCompat's spinner item that a build merges in).
namespace Brasavia.Mobile.App.Droid
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int lv = 0x7f080001;
            public const int sliding_tabs = 0x7f080002;
            public const int text_title = 0x7f080003;
            public const int toolbar = 0x7f080004;
        }

        public partial class Layout
        {
            public const int actionsheet_dialog = 0x7f0b0001;
            public const int support_simple_spinner_dropdown_item = 0x7f0b0002;
            public const int Tabbar = 0x7f0b0003;
            public const int Toolbar = 0x7f0b0004;
        }

        public partial class Mipmap
        {
            public const int ic_launcher = 0x7f0d0001;
            public const int ic_launcher_round = 0x7f0d0002;
        }

        public partial class String
        {
            public const int appName = 0x7f100001;
            public const int default_web_client_id = 0x7f100002;
        }

        public partial class Style
        {
            public const int MainTheme = 0x7f110001;
            public const int MainTheme_Base = 0x7f110002;
            public const int SplashTheme = 0x7f110003;
        }
    }
}
