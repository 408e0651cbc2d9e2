/*
 * Trigger action that starts its configured animation when the trigger fires.
 */
using Brasavia.Mobile.App.Common.Animations.Base;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Animations.Triggers
{
    public class BeginAnimation : TriggerAction<VisualElement>
    {
        public AnimationBase Animation { get; set; }

        protected override async void Invoke(VisualElement sender)
        {
            // Nothing happens when no animation is set.
            if (Animation == null)
                return;

            await Animation.Begin();
        }
    }
}
