/*
 * Input shape holding a start and end date for an agreement.
 */
namespace BLL.DTO.Agreements;

public class AgreementCreateDTO
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
