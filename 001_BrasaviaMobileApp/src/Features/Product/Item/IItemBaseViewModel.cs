namespace Brasavia.Mobile.App.Features.Product.Item
{
    /// <summary>
    /// The view-model side of IItemBaseModel: what every article or product row shows.
    /// </summary>
    public interface IItemBaseViewModel
    {
        string Title { get; }
        string ArticleIdText { get; }
        string Image { get; }
    }
}
