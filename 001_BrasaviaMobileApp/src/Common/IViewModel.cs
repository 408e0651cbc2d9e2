namespace Brasavia.Mobile.App.Common
{
    /// <summary>
    /// Marker for models that are bound directly by views.
    /// </summary>
    public interface IViewModel
    {
    }
}
