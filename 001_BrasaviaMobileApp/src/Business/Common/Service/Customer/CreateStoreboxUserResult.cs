/*
 * Outcomes of creating a Storebox user, including going on to code validation.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Customer
{
    public enum CreateStoreboxUserResult
    {
        StoreboxUserIsCreated,
        UserAlreadyExists,
        GotoValidateCode,
        Error,
    }
}
