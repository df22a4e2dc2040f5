/*
 * Login and token operations. The nullable results let an implementation report that no user
 * matched.
 */
using BLL.DTO.Users;

namespace BLL.Interfaces;

public interface ILoginService
{
    Task<UserDTO?> Login(string email, string password);
    /// <summary>
    /// The lifetime is passed in per call rather than read inside the service.
    /// </summary>
    Task UpdateRefreshToken(int id, string refreshToken, TimeSpan refreshTokenLifetime);
    Task<UserDTO?> VerifyRefreshToken(string refreshToken);
    Task<string?> ResetPassword(string email);
}
