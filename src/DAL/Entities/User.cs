/*
 * User row shared by all roles, holding credentials and refresh-token state.
 */
using Common.Enums;

namespace DAL.Entities;

public class User : BaseEntity
{
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string Email { get; set; }
    public string? PhoneNumber { get; set; }
    public string PasswordHash { get; set; }
    /// <summary>
    /// Hash of a reset password awaiting first use; Login moves it into PasswordHash, and setting a
    /// new password clears it.
    /// </summary>
    public string? ResetPasswordHash { get; set; }
    public UserStatus Status { get; set; }
    public Role Role { get; set; }
    public string? Comment { get; set; }
    public string? AccountNumber { get; set; }
    public string? Position { get; set; }
    public string? RefreshToken { get; set; }
    public DateTime? RefreshTokenExpiryTime { get; set; }
}
