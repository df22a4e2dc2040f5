/*
 * Employee view model: TenantVM's members plus an optional Position.
 */
using Web.Models.API.Tenants;

namespace Web.Models.API.Employees;

public class EmployeeVM : TenantVM
{
    public string? Position { get; set; }
}
