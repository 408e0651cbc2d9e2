namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

/// <summary>
/// A payment card saved at Storebox. The masked number uses upper-case X for hidden digits.
/// </summary>
public class SavedCardDto
{
    public string CardId { get; set; }
    public string MaskedCardNumber { get; set; }
}
