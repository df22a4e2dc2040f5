/*
 * Request model for updating a user found by Id, with a required Email, optional name and phone
 * fields and an optional new password.
 */
using System.ComponentModel.DataAnnotations;

namespace Web.Models.API.Users;

public class UserUpdateVM
{
    [Required]
    public int Id { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    [Required]
    public string? Email { get; set; }

    public string? PhoneNumber { get; set; }

    public string? newPassword { get; set; }
}
