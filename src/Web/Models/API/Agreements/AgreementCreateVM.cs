/*
 * Carries the fields for creating an agreement on a flat, with the attached files read from the
 * request form as IFormFile items.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace Web.Models.API.Agreements;

public class AgreementCreateVM
{
   
    public string Title { get; set; } = null!;
    public string? Description { get; set; }
    public AgreementType Type { get; set; }
    public long StartDate { get; set; }
    public long EndDate { get; set; }
    [Required]
    public int FlatId { get; set; }
    public List<IFormFile> Files { get; set; }
}
