/*
 * A flat's rental contract with a date range, rent and fees, linked to two users. FlatService
 * treats it as current when it is Active and now lies within its dates.
 */
using Common.Enums;

namespace DAL.Entities;

public class RentalContract : FlatEntity
{
    public RentalContractStatus Status { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public decimal RentPrice { get; set; }
    public decimal HGMTFee { get; set; }
    public int TenantId { get; set; }
    public User Tenant { get; set; }
    public int EmployeeId { get; set; }
    public User Employee { get; set; }
}
