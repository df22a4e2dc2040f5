/*
 * Employee read shape: TenantDTO's members plus an optional Position.
 */
using BLL.DTO.Tenant;

namespace BLL.DTO.Employees;

public class EmployeeDTO : TenantDTO
{
    public string? Position { get; set; }
}
