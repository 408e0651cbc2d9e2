/*
 * Wraps one interest type as a checkable list row, exposing its id and a display title. It records
 * whether the user toggled the checkbox, so the owning page can decide what to save.
 */
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;
using GalaSoft.MvvmLight.Command;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public class InterestViewModel : ListItemMinimalBaseViewModel
    {
        private bool _checked;
        private bool _isEnabled;

        public InterestTypeDto Model { get; }

        public InterestViewModel(InterestTypeDto model)
        {
            this.Model = model;
        }

        public int Id => this.Model.InterestId;

        /// <summary>
        /// Description is preferred. CommonName is shown only when Description is null.
        /// </summary>
        public string Title => Model.Description ?? Model.CommonName;

        public bool Changed { get; set; }

        public bool Checked
        {
            get => _checked;
            set
            {
                // Assigning the current value is ignored, so only a real toggle marks the row as
                // Changed; the owning page clears Changed after loading.
                if (this.Checked == value)
                    return;

                this.Set(ref _checked, value);
                this.Changed = true;
            }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => this.Set(ref _isEnabled, value);
        }
    }
}
