namespace Web.Models.API.Flats;

public class FlatUpdateVM
{
    public int Id { get; set; }
    public string Title { get; set; } = null!;
    public string? Description { get; set; }
    public string City { get; set; } = null!;
    public string Street { get; set; } = null!;
    public string Building { get; set; } = null!;
    public string? Apartment { get; set; }
    public string Postcode { get; set; } = null!;
    public int InternalId { get; set; }
    public string? AccountNumber { get; set; }
    public string? AccountNumber2 { get; set; }
    public string? AccountNumber3 { get; set; }
    public decimal Balance { get; set; }
    public decimal Price { get; set; }
    public double Size { get; set; }
    public int CountRooms { get; set; }
    public decimal Deposit { get; set; }
    public decimal AdminFees { get; set; }
    public double Floor { get; set; }
    public bool HasBalcony { get; set; }
    public bool HasTerrace { get; set; }
    public int CountParkingSpots { get; set; }
    public bool PetAllowed { get; set; }
    public long YearBuilt { get; set; }
    public int? LandlordId { get; set; }
}
