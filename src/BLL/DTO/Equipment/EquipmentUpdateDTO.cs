/*
 * Business-layer payload for an equipment update, declared with no properties.
 */
namespace BLL.DTO.Equipment;

public class EquipmentUpdateDTO
{
}
