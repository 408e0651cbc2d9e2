/*
 * Messenger payload saying that a service was selected or deselected for an article;
 * ServiceItemViewModel sends it through Messenger.Default from its add and remove commands, with
 * itself as sender.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class ServiceItemChangedMessage : MessageBase
    {
        public string ArticleId { get; }

        public string ServiceId { get; }

        public bool IsSelected { get; }

        public ServiceItemChangedMessage(string articleId, string serviceId, bool isSelected, object sender)
            : base(sender)
        {
            ArticleId = articleId;

            ServiceId = serviceId;

            IsSelected = isSelected;
        }
    }
}
