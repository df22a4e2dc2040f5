/*
 * Response model for a rental contract, with its status, long-valued creation time and start and
 * end dates, its prices and attached file names, and nested tenant and employee models.
 */
using Web.Models.API.Employees;
using Web.Models.API.Tenants;
using Common.Enums;

namespace Web.Models.API.RentalContracts;

public class RentalContractVM
{
    public int Id { get; set; }

    public RentalContractStatus Status { get; set; }

    public long CreateTime { get; set; }

    public long StartDate { get; set; }

    public long EndDate { get; set; }

    public decimal RentPrice { get; set; }

    public decimal HGMTFee { get; set; }

    public List<string> FileNames { get; set; } = new();

    public TenantVM Tenant { get; set; }

    public EmployeeVM Employee { get; set; }
}
