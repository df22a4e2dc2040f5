using System.ComponentModel.DataAnnotations;

namespace Web.Models.API.Guest;

public class ResetPasswordVM
{
    [Required]
    [RegularExpression("[a-zA-Z0-9@-_-.]{10,50}")]
    public string Email { get; set; } = null!;
}
