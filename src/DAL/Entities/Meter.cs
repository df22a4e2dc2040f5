/*
 * A meter record of a flat: utility type, category and value.
 */
using Common.Enums;

namespace DAL.Entities;

public class Meter : FlatEntity
{
    public MeterType Type { get; set; }
    public MeterCategory Category { get; set; }
    public decimal Value { get; set; }
}
