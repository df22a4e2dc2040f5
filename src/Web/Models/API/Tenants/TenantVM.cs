/*
 * Tenant data returned by the API, with status, role, and create and update times held as long
 * numbers. Every text field is nullable.
 */
using Common.Enums;

namespace Web.Models.API.Tenants;

public class TenantVM
{
    public int Id { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public string? Email { get; set; }

    public string? PhoneNumber { get; set; }

    public UserStatus Status { get; set; }

    public long CreateTime { get; set; }

    public long UpdateTime { get; set; }

    public Role Role { get; set; }

    public string? Comment { get; set; }
}
