/*
 * Input shape for changing an agreement's start and end dates.
 */
namespace BLL.DTO.Agreements;

public class AgreementUpdateDTO
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
