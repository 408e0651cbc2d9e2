/*
 * Holds optional checkout delivery inputs: a leave-parcel-outside flag that a command can also
 * toggle, a buzz-code flag and a free-text message, each stored through the base class's Set
 * helper.
 */
using GalaSoft.MvvmLight.Command;

namespace Brasavia.Mobile.App.Features.Checkout.Sections
{
    public class OtherInformationViewModel : CheckoutSectionBase
    {
        private bool _leaveParcelOutside;
        private RelayCommand _leaveParcelOutsideCommand;
        private bool _isBuzzCodeRequired;
        private string _message;

        public OtherInformationViewModel()
        {

        }

        public bool LeaveParcelOutside
        {
            get => _leaveParcelOutside;
            set
            {
                // Returns early when the value is unchanged, so Set is only reached on a real
                // change.
                if (value == _leaveParcelOutside)
                    return;

                Set(ref _leaveParcelOutside, value);
            }
        }

        /// <summary>
        /// Built on first read and then cached, so every binding gets the same command; running it
        /// flips the flag through the property setter.
        /// </summary>
        public RelayCommand LeaveParcelOutsideCommand => _leaveParcelOutsideCommand ?? (_leaveParcelOutsideCommand = new RelayCommand(() =>
        {
            LeaveParcelOutside = !LeaveParcelOutside;
        }));

        public bool IsBuzzCodeRequired
        {
            get => _isBuzzCodeRequired;
            set
            {
                if (value == _isBuzzCodeRequired)
                    return;

                Set(ref _isBuzzCodeRequired, value);
            }
        }

        public string Message
        {
            get => _message;
            set
            {
                // String equality compares content, so identical text, or null over null, skips
                // Set.
                if (value == _message)
                    return;

                Set(ref _message, value);
            }
        }

        public bool Validate()
        {
            return true;
        }

        protected override void InternalOnLanguageChanged()
        {

        }
    }
}
