/*
 * An inspection of a flat, linked to a User as the employee.
 */
namespace DAL.Entities;

public class Inspection : FlatEntity
{
    public int EmployeeId { get; set; }
    public User Employee { get; set; }
}
