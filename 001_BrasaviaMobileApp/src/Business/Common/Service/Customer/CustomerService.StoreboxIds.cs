namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

/// <summary>
/// Holds the validation ids returned for an email and a mobile number check; either may be absent
/// when only one channel is being validated.
/// </summary>
public class StoreboxValidationId
{
    public string EmailValidationId { get; set; }
    public string MobileNumberValidationId { get; set; }
}

/// <summary>
/// Pending validation ids of a Storebox link, plus the one-time password id chosen for the check.
/// </summary>
public class Verification : StoreboxValidationId
{
    public string OneTimePasswordId { get; set; }
}

/// <summary>
/// Wraps the user id returned for a customer so it can be read from a JSON object rather than a
/// bare string.
/// </summary>
public class StoreboxUserId
{
    public string UserId { get; set; }
}
