/*
 * Returns an agreement to API callers, listing its attached files by name only; FileNames starts
 * as an empty list rather than null.
 */
namespace Web.Models.API.Agreements;
public class AgreementVM
{
    public int Id { get; set; }
    public string Title { get; set; } = null!;
    public string? Description { get; set; }
    public AgreementType Type { get; set; }
    public long CreateTime { get; set; }
    public long StartDate { get; set; }
    public long EndDate { get; set; }
    public List<string> FileNames { get; set; } = new List<string>();
}
