/*
 * Validates the input for a new document: a title of 1 to 200 characters, optional description and
 * comment of up to 2000 characters, and optional files.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace Web.Models.API.Documents;

public class DocumentCreateVM
{
    [Required]
    [StringLength(200, MinimumLength = 1)]
    public string Title { get; set; } = null!;
    [StringLength(2000)]
    public string? Description { get; set; }
    [StringLength(2000)]
    public string? Comment { get; set; }
    public List<IFormFile>? Files { get; set; }
}
