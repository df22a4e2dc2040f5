/*
 * Input shape for updating an employee; it has no members yet.
 */
namespace BLL.DTO.Employees;

public class EmployeeUpdateDTO
{
}
