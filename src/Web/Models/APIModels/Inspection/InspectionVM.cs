/*
 * Identifies an inspection, its creation time, and the flat it belongs to.
 */
using System.ComponentModel.DataAnnotations;

namespace Web.Models.API.Inspection;

public class InspectionVM
{
    public int Id { get; set; }
    public long CreateTime { get; set; }
    [Required]
    public int FlatId { get; set; }
}
