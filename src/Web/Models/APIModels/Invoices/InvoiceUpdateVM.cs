/*
 * Invoice update request that can also carry uploaded files. EndTime is a long here, while
 * InvoiceUpdateDTO holds a DateTime; TimeConverter converts Unix seconds to a UTC DateTime.
 */
using Microsoft.AspNetCore.Http;

namespace Web.Models.API.Invoices;

public class InvoiceUpdateVM
{
    public int Id { get; set; }
    public InvoiceStatus Status { get; set; }
    public string Title { get; set; } = null!;
    public string? Description { get; set; }
    public decimal Value { get; set; }
    public string? Comment { get; set; }
    public long EndTime { get; set; }
    /// <summary>
    /// Null when no files are sent.
    /// </summary>
    public List<IFormFile>? Files { get; set; }
}
