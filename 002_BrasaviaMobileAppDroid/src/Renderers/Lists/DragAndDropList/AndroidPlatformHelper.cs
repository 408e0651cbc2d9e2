using Brasavia.Mobile.App.Common.Controls;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Droid.Renderers.Lists.DragAndDropList
{
    /// <summary>
    /// The Android platform helper that shared controls reach through PlatformHelper.Instance.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class AndroidPlatformHelper : PlatformHelper
    {
    }
}
