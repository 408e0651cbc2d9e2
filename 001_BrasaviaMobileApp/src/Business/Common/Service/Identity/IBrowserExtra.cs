/*
 * Declares TryCancel, which returns nothing, so callers get no cancel result.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Identity
{
    public interface IBrowserExtra
    {
        void TryCancel();
    }
}
