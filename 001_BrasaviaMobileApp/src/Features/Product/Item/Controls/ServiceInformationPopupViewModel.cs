/*
 * Holds the name and description of a service for the service information popup. Both are copied
 * once in the constructor, and assigning either property later raises a change notification
 * through Set.
 */
using Brasavia.Mobile.App.Business.Common.Service.Product;

using Brasavia.Mobile.App.Common.Controls.Popup;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class ServiceInformationPopupViewModel : PopUpPageBaseViewModel
    {
        #region Private variables

        private string _name;
        private string _description;

        #endregion Private variables

        #region Constructor

        /// <summary>
        /// A null model leaves both properties null, because the null-conditional reads yield null.
        /// </summary>
        public ServiceInformationPopupViewModel(ServiceModel model)
        {
            Name = model?.Name;

            Description = model?.Description;
        }

        #endregion Constructor

        #region Public props

        public string Name
        {
            get { return _name; }
            set { Set(ref _name, value); }
        }

        public string Description
        {
            get { return _description; }
            set { Set(ref _description, value); }
        }

        #endregion Public props
    }
}
