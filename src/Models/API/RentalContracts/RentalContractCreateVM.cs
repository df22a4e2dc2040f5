/*
 * Form input for creating a rental contract. Dates arrive as long numbers, the flat, tenant and
 * employee ids carry Required, and uploaded files are optional.
 */
using Common.Enums;
using System.ComponentModel.DataAnnotations;

namespace Web.Models.API.RentalContracts;

public class RentalContractCreateVM
{
    public RentalContractStatus Status { get; set; }

    public long StartDate { get; set; }

    public long EndDate { get; set; }

    public decimal RentPrice { get; set; }

    public decimal HGMTFee { get; set; }

    [Required]
    public int FlatId { get; set; }

    [Required]
    public int TenantId { get; set; }

    [Required]
    public int EmployeeId { get; set; }

    public List<IFormFile>? Files { get; set; }
}
