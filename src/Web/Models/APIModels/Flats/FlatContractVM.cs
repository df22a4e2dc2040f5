/*
 * Pairs a flat with its rent and with a contract, which may be null.
 */
using Web.Models.API.RentalContracts;

namespace Web.Models.API.Flats;

public class FlatContractVM
{
    public FlatVM Flat { get; set; }
    public decimal Rent { get; set; }
    public RentalContractVM? ActualContract { get; set; }
}
