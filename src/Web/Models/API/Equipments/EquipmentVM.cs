/*
 * Equipment view model exposing its creation time as a long.
 */
namespace Web.Models.API.Equipments;

public class EquipmentVM
{
    public long CreateTime { get; set; }
}
