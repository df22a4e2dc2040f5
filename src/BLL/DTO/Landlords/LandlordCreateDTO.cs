/*
 * Landlord creation input: tenant creation members plus an optional AccountNumber.
 */
using BLL.DTO.Tenant;

namespace BLL.DTO.Landlords;

public class LandlordCreateDTO : TenantCreateDTO
{
    public string? AccountNumber { get; set; }
}
