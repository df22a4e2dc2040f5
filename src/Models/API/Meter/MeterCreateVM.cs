/*
 * Request model for adding a meter reading to a flat, carrying its type, category, reading value
 * and optional uploaded files.
 */
using Common.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Web.Models.API.Meter;

public class MeterCreateVM
{
    /// <summary>
    /// Newtonsoft.Json reads and writes this enum by name instead of by number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public MeterType Type { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public MeterCategory Category { get; set; }

    [Required]
    public decimal Value { get; set; }

    [Required]
    public int FlatId { get; set; }

    public List<IFormFile>? Files { get; set; }
}
