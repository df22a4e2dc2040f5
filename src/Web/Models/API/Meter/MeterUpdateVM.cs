/*
 * Request model for changing an existing meter reading, found by Id, with its new type, category,
 * value and optional files.
 */
using Common.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Web.Models.API.Meter;

public class MeterUpdateVM
{
    public int Id { get; set; }

    public MeterType Type { get; set; }

    public MeterCategory Category { get; set; }

    public decimal Value { get; set; }

    public List<IFormFile>? Files { get; set; }
}
