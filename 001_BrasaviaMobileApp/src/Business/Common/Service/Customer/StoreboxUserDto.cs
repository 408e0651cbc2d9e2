namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

/// <summary>
/// Body of the Storebox user create, link and validate-save calls. MobileNumber has no leading "+".
/// </summary>
public class StoreboxUserDto
{
    public string Email { get; set; }
    public bool EmailValidated { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public bool GreenProfile { get; set; }
    public string Language { get; set; }
    public string MobileNumber { get; set; }
    public bool MobileNumberValidated { get; set; }
}
