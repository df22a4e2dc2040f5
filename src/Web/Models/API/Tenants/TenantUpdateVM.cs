/*
 * Update request for a tenant. Id, Status and Email are required, names must be 1 to 50 characters
 * when given, and the comment is capped at 200 characters.
 */
using System.ComponentModel.DataAnnotations;
using Common.Enums;

namespace Web.Models.API.Tenants;

public class TenantUpdateVM
{
    [Required]
    public int Id { get; set; }

    [StringLength(50, MinimumLength = 1)]
    public string? FirstName { get; set; }

    [StringLength(50, MinimumLength = 1)]
    public string? LastName { get; set; }

    public string? PhoneNumber { get; set; }

    [Required]
    public UserStatus Status { get; set; }

    [Required]
    [DataType(DataType.EmailAddress)]
    public string Email { get; set; }

    [StringLength(200)]
    public string? Comment { get; set; }
}
