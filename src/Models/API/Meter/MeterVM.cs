/*
 * Response model for a meter reading; the file name list starts empty rather than null.
 */
using Common.Enums;

namespace Web.Models.API.Meter;

public class MeterVM
{
    public int Id { get; set; }

    public long CreateTime { get; set; }

    public MeterType Type { get; set; }

    public MeterCategory Category { get; set; }

    public decimal Value { get; set; }

    public List<string> FileNames { get; set; } = new();
}
