/*
 * Business-layer input for creating an employee, holding only a password hash.
 */
namespace BLL.DTO.Employees;

public class EmployeeCreateDTO
{
    public string PasswordHash { get; set; }
}
