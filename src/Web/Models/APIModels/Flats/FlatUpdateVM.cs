/*
 * Flat update view model: the create members plus the flat's Id.
 */
namespace Web.Models.API.Flats;

public class FlatUpdateVM : FlatCreateVM
{
    public int Id { get; set; }
}
