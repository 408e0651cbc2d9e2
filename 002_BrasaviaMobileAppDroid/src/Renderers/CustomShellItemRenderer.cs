using System.ComponentModel;
using Android.OS;
using Android.Views;
using Brasavia.Mobile.App.Features.AppShell;
using Google.Android.Material.BottomNavigation;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Brasavia.Mobile.App.Droid.Renderers
{
    /// <summary>
    /// Measures the bottom tab bar once it is laid out and publishes its height in device-independent units,
    /// which the shared layout adds to the bottom safe area, and shows each tab's Badge (text and colours) on its bar item.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class CustomShellItemRenderer : ShellItemRenderer
    {
        private BottomNavigationView _bottomView;

        public CustomShellItemRenderer(IShellContext shellContext) : base(shellContext)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            var bottomView = FindBottomView(view);
            if (bottomView != null)
            {
                // Posted so the height is read after the first layout pass.
                bottomView.Post(() => AppSizesHelper.TabBarHeight = bottomView.Height / bottomView.Context.Resources.DisplayMetrics.Density);
                _bottomView = bottomView;
                // The bar's item ids are the tabs' indexes.
                for (int i = 0; i < ShellItem.Items.Count; i++)
                {
                    ShellItem.Items[i].PropertyChanged += OnTabPropertyChanged;
                    UpdateBadge(i);
                }
            }
            return view;
        }

        public override void OnDestroy()
        {
            foreach (var tab in ShellItem.Items)
            {
                tab.PropertyChanged -= OnTabPropertyChanged;
            }
            base.OnDestroy();
        }

        private void OnTabPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A tab no longer in this item has no bar item.
            int index = ShellItem.Items.IndexOf((Xamarin.Forms.ShellSection)sender);
            if (index >= 0 && (e.PropertyName == Badge.TextProperty.PropertyName || e.PropertyName == Badge.TextColorProperty.PropertyName
                || e.PropertyName == Badge.BackgroundColorProperty.PropertyName))
            {
                UpdateBadge(index);
            }
        }

        private void UpdateBadge(int index)
        {
            var tab = ShellItem.Items[index];
            var text = Badge.GetText(tab);
            if (string.IsNullOrEmpty(text))
            {
                _bottomView.RemoveBadge(index);
                return;
            }
            var badge = _bottomView.GetOrCreateBadge(index);
            badge.Text = text;
            badge.BackgroundColor = Badge.GetBackgroundColor(tab).ToAndroid().ToArgb();
            badge.BadgeTextColor = Badge.GetTextColor(tab).ToAndroid().ToArgb();
        }

        private static BottomNavigationView FindBottomView(View view)
        {
            if (view is BottomNavigationView bottomView)
            {
                return bottomView;
            }
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    var found = FindBottomView(group.GetChildAt(i));
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }
}
