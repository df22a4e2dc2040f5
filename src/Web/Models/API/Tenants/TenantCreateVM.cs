/*
 * Request model for creating a tenant account, validated by data annotations.
 */
using Common.Enums;
using System.ComponentModel.DataAnnotations;

namespace Web.Models.API.Tenants;

public class TenantCreateVM
{
    /// <summary>
    /// Optional, but when given it must be 1 to 50 characters long; a null value passes the length
    /// check.
    /// </summary>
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

    [Required]
    [StringLength(50, MinimumLength = 1)]
    public string Password { get; set; }

    [StringLength(200)]
    public string? Comment { get; set; }
}
