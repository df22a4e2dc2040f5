/*
 * Carries the changed fields of an employee identified by Id; it keeps the create model's length
 * limits but has no password field.
 */
using Common.Enums;
using System.ComponentModel.DataAnnotations;

namespace Web.Models.API.Employees;

public class EmployeeUpdateVM
{
    [Required]
    public int Id { get; set; }
    [StringLength(50, MinimumLength = 1)]
    public string? FirstName { get; set; }
    [StringLength(50, MinimumLength = 1)]
    public string? LastName { get; set; }
    [StringLength(50, MinimumLength = 1)]
    public string? Position { get; set; }
    [Required]
    [DataType(DataType.EmailAddress)]
    public string Email { get; set; } = null!;
    public string? PhoneNumber { get; set; }
    [Required]
    public UserStatus Status { get; set; }
    [StringLength(200)]
    public string? Comment { get; set; }
    /// <summary>
    /// When a request leaves Role out, the initializer keeps Role.Employee as its value.
    /// </summary>
    [Required]
    public Role Role { get; set; } = Role.Employee;
}
