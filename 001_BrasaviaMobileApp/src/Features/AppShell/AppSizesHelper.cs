/*
 * Supplies layout sizes for the app shell as static values. Page width and height are cached from
 * the main page the first time they are read. The safe-area thickness and tab bar height are
 * assigned from outside, and the navigation bar and border heights are fixed. Derived properties
 * add these into offsets and GridLength values for layouts, reading SafeAreaThickness and
 * TabBarHeight on every access so later assignments show through. FindParent walks up the element
 * tree.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.AppShell
{
    public static class AppSizesHelper
    {
        private static double _pageWidth;
        public static double PageWidth
        {
            get
            {
                // A width below 0.1 counts as not yet cached. The first other value read
                // is kept, so later page size changes are not seen. Application.Current.MainPage
                // must already be set.
                if (_pageWidth < 0.1)
                {
                    _pageWidth = ((Xamarin.Forms.VisualElement)Xamarin.Forms.Application.Current.MainPage).Width;
                }
                return _pageWidth;   
            }
        }

        private static double _screenHeight;
        public static double ScreenHeight
        { 
            get
            {
                // Cached the same way as PageWidth; the value comes from the main page's Height.
                if (_screenHeight < 0.1)
                {
                    _screenHeight = ((Xamarin.Forms.VisualElement)Xamarin.Forms.Application.Current.MainPage).Height;
                }
                return _screenHeight;
            }
        }

        public static double TabBarHeight { get; set; }
        
        public static Thickness SafeAreaThickness { get; set; }
        public static double TopSafeAreaThickness => SafeAreaThickness.Top;

        public static GridLength TopSafeAreaGridLength => new GridLength(TopSafeAreaThickness);

        public static GridLength BottomSafeAreaGridLength => new GridLength(BottomSafeAreaThickness);

        public static double BottomSafeAreaThickness => SafeAreaThickness.Bottom;

        /// <summary>
        /// Both parts are zero until assigned; for example, a bottom inset of 34 plus a tab bar of
        /// 49 gives 83.
        /// </summary>
        public static double SafeAreaBottomAndTabBarBottom => BottomSafeAreaThickness + TabBarHeight;

        /// <summary>
        /// Top inset plus the fixed 44 bar and 1 border, so a top inset of 20 gives 65.
        /// </summary>
        public static double SafeAreaTopAndNavigationBar => TopSafeAreaThickness + _navigationBarHeight + _navigationBorderHeight;
        public static double NegativeSafeAreaTopAndNavigationBar => 0 - SafeAreaTopAndNavigationBar;

        public static double SafeAreaTopAndBorderHeight => TopSafeAreaThickness + _navigationBorderHeight;
        /// <summary>
        /// The search variant adds 10 to the bar, so a top inset of 20 gives 20 + 54 + 1 = 75.
        /// </summary>
        public static double FullNavigationBarWithSearchHeight => TopSafeAreaThickness + (_navigationBarHeight + 10) + _navigationBorderHeight;
        public static GridLength FullNavigationBarWithSearchHeightGridLenght => new GridLength(FullNavigationBarWithSearchHeight);
        public static double NavigationBarHeight => _navigationBarHeight;
        public static double NavigationBarWithSearchHeight => _navigationBarHeight + 10;

        private static double _navigationBarHeight { get; } = 44;

        private static double _navigationBorderHeight { get; } = 1;

        /// <summary>
        /// Searching starts at the element's parent, so the element itself is never returned. A
        /// null element or no matching ancestor yields null; otherwise the nearest ancestor
        /// assignable to T is returned.
        /// </summary>
        public static T FindParent<T>(Element element) where T : Element
        {
            var parent = element?.Parent;

            while (parent != null)
            {
                if (typeof(T).IsAssignableFrom(parent.GetType()))
                {
                    return (T)parent;
                }
                parent = parent.Parent;
            }
            return null;
        }

        public static void PrintSizes()
        {
        }
    }
}
