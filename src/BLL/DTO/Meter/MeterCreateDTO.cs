/*
 * Input for MeterService.Create: a meter reading's type, category and value for one flat.
 */
using Common.Enums;

namespace BLL.DTO.Meter;

public class MeterCreateDTO
{
    public MeterType Type { get; set; }
    public MeterCategory Category { get; set; }
    public decimal Value { get; set; }
    public int FlatId { get; set; }
}
