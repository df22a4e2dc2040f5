/*
 * Carries the email address for a password reset request.
 */
using System.ComponentModel.DataAnnotations;

namespace Web.Models.API.Guest;

public class ResetPasswordVM
{
    /// <summary>
    /// The lookahead limits the whole value to 50 characters.
    /// </summary>
    [Required]
    [RegularExpression("(?=.{0,50}$)[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+")]
    public string Email { get; set; } = null!;
}
