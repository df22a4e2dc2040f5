/*
 * Issues access and refresh tokens for a user id and role, and trades a refresh token for a new
 * access token.
 */
using Common.Enums;
using Web.Models.API.Guest;

namespace Web.Interfaces
{
    public interface ITokenService
    {
        TokenVM GeneratePairTokens(int id, Role role);
        string GenerateAccessToken(int id, Role role);
        string GetAccessTokenByRefresh(string refresh, int id, Role role);
        TimeSpan GetRefreshTokenLifeTimeInMinutes();
    }
}
