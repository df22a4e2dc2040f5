/*
 * Input for InspectionService.Create, linking a flat and an employee.
 */
namespace BLL.DTO.Inspection;

public class InspectionCreateDTO
{
    public int FlatId { get; set; }
    public int EmployeeId { get; set; }
}
