/*
 * Login request body. [Required] makes model validation reject a missing email or password.
 */
using System.ComponentModel.DataAnnotations;

namespace Web.Models.API.Guest;

public class LoginEmailVM
{
    [Required]
    public string Email { get; set; } = null!;
    [Required]
    public string Password { get; set; } = null!;
}
