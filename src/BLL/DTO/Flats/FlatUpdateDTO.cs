/*
 * Flat update input: every create member plus the Id that FlatService.Update looks up.
 */
namespace BLL.DTO.Flats;

public class FlatUpdateDTO : FlatCreateDTO
{
    public int Id { get; set; }
}
