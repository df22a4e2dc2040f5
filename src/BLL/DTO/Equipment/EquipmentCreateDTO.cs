/*
 * Input shape for creating equipment; it has no members yet.
 */
namespace BLL.DTO.Equipment;

public class EquipmentCreateDTO
{
}
