/*
 * Carries the form data for creating an inspection of a flat, along with the uploaded files.
 */
using System.ComponentModel.DataAnnotations;

using Microsoft.AspNetCore.Http;

namespace Web.Models.API.Inspection;

public class InspectionCreateVM
{
    [Required]
    public int FlatId { get; set; }
    public List<IFormFile> Files { get; set; }
}
