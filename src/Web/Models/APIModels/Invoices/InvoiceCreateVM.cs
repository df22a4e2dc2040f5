/*
 * Carries the form data for creating an invoice for a flat: its status, texts, amount, end time
 * and uploaded files.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace Web.Models.API.Invoices;

public class InvoiceCreateVM
{
    public InvoiceStatus Status { get; set; }
    /// <summary>
    /// Title is declared non-nullable yet starts as null, so it stays null unless the request
    /// supplies it.
    /// </summary>
    public string Title { get; set; } = null!;
    public string? Description { get; set; }
    public decimal Value { get; set; }
    public string? Comment { get; set; }
    public long EndTime { get; set; }
    [Required]
    public int FlatId { get; set; }
    public List<IFormFile> Files { get; set; }
}
