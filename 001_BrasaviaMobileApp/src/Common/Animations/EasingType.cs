/*
 * Names the easing curves for animations: bounce, cubic, sine and spring variants, plus linear.
 */
namespace Brasavia.Mobile.App.Common.Animations
{
    public enum EasingType
    {
        BounceIn,
        BounceOut,
        CubicIn,
        CubicInOut,
        CubicOut,
        Linear,
        SinIn,
        SinInOut,
        SinOut,
        SpringIn,
        SpringOut
    }
}
