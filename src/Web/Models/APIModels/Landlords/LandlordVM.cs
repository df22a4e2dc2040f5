/*
 * Landlord view model: TenantVM's members plus an optional AccountNumber.
 */
using Web.Models.API.Tenants;

namespace Web.Models.API.Landlords;

public class LandlordVM : TenantVM
{
    public string? AccountNumber { get; set; }
}
