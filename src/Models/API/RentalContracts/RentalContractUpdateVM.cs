/*
 * Request model for updating a rental contract's status, long-valued dates, rent price, HGMTFee
 * and attached files.
 */
using Common.Enums;

namespace Web.Models.API.RentalContracts;

public class RentalContractUpdateVM
{
    public int Id { get; set; }

    public RentalContractStatus Status { get; set; }

    public long StartDate { get; set; }

    public long EndDate { get; set; }

    public decimal RentPrice { get; set; }

    public decimal HGMTFee { get; set; }

    public List<IFormFile>? Files { get; set; }
}
