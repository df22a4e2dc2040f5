/*
 * Business-layer equipment record, holding only its creation time.
 */
namespace BLL.DTO.Equipment;

public class EquipmentDTO
{
    public DateTime CreateTime { get; set; }
}
