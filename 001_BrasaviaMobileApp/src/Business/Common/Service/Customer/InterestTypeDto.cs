/*
 * One interest entry for a customer, with a numeric id, common name, ordinal, description and
 * language id.
 */
using System;
namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class InterestTypeDto
{
    public Guid CustomerId { get; set; }
    public int InterestId { get; set; }
    public string CommonName { get; set; }
    public int Ordinal { get; set; }
    public string Description { get; set; }
    public string LanguageId { get; set; }
    
}
