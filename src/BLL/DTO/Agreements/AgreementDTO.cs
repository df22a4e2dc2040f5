/*
 * Read shape for an agreement: its creation time plus its date range.
 */
namespace BLL.DTO.Agreements;

public class AgreementDTO
{
    public DateTime CreateTime { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
