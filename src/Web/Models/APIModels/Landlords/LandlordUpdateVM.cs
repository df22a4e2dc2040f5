/*
 * Carries a landlord update, and its attributes limit input: the names must be 1–50 characters
 * when given, the comment at most 200 and the account number at most 50.
 */
using Common.Enums;
using System.ComponentModel.DataAnnotations;

namespace Web.Models.API.Landlords;

public class LandlordUpdateVM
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
    /// <summary>
    /// DataType(EmailAddress) only labels the kind of data; it does not check the address format,
    /// so any non-empty string passes.
    /// </summary>
    [Required]
    [DataType(DataType.EmailAddress)]
    public string Email { get; set; } = null!;
    [StringLength(200)]
    public string? Comment { get; set; }
    [StringLength(50)]
    public string? AccountNumber { get; set; }
}
