/*
 * Equipment update view model declared with no properties.
 */
namespace Web.Models.API.Equipments;

public class EquipmentUpdateVM
{
}
