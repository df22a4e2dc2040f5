/*
 * Landlord update input: tenant update members plus an optional AccountNumber.
 */
using BLL.DTO.Tenant;

namespace BLL.DTO.Landlords;

public class LandlordUpdateDTO : TenantUpdateDTO
{
    public string? AccountNumber { get; set; }
}
