/*
 * Landlord read shape: TenantDTO's members plus an optional AccountNumber.
 */
using BLL.DTO.Tenant;

namespace BLL.DTO.Landlords;

public class LandlordDTO : TenantDTO
{
    public string? AccountNumber { get; set; }
}
