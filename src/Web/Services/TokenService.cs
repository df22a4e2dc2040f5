/*
 * Issues JWT access tokens and random refresh tokens using AuthSetting values. GeneratePairTokens
 * pairs a signed access token, which carries the user id and role name, with a Base64 refresh
 * token made from secure random bytes. GetAccessTokenByRefresh issues a new access token for the
 * given id and role. GetRefreshTokenLifeTimeInMinutes turns the configured refresh lifetime into a
 * TimeSpan.
 */
using Common.Enums;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using Web.Infrastructure.Settings;
using Web.Interfaces;
using Web.Models.API.Guest;

namespace Web.Services;

public class TokenService : ITokenService
{    
    public AuthSetting _authSetting { get; }

    public TokenService(
        IOptions<AuthSetting> authOptions)
    {        
        _authSetting = authOptions.Value;
    }

    public TokenVM GeneratePairTokens(int id, Role role)
    {
        string? accessToken = GenerateAccessToken(id, role);
        string? refreshToken = GenerateRefreshToken();

        TokenVM pairTokens = new TokenVM(accessToken, refreshToken);

        return pairTokens;
    }

    public string GenerateAccessToken(int id, Role role)
    {
        string? roleName = Enum.GetName(typeof(Role), role);

        // The id goes into both the default name claim and a custom "Id" claim; the role is stored
        // by its enum name.
        var claims = new List<Claim>
        {
            new Claim(ClaimsIdentity.DefaultNameClaimType, id.ToString()),
            new Claim("Id", id.ToString()),
            new Claim(ClaimsIdentity.DefaultRoleClaimType, roleName)
        };

        // A single UtcNow value sets both notBefore and the expiry, so the token is valid for
        // exactly Lifetime minutes; for example, 30 gives a 30-minute window.
        var now = DateTime.UtcNow;
        var jwt = new JwtSecurityToken(
                issuer: _authSetting.Issuer,
                audience: _authSetting.Audience,
                notBefore: now,
                claims: claims,
                expires: now.Add(TimeSpan.FromMinutes(_authSetting.Lifetime)),
                signingCredentials: new SigningCredentials(_authSetting.GetSymmetricSecurityKey(), SecurityAlgorithms.HmacSha256));

        string? encodedJwt = new JwtSecurityTokenHandler().WriteToken(jwt);

        return encodedJwt;
    }

    private string GenerateRefreshToken()
    {
        // 32 random bytes encode to a 44-character Base64 string.
        var randomNumber = new byte[32];

        using (var rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(randomNumber);

            return Convert.ToBase64String(randomNumber);
        }
    }

    public string GetAccessTokenByRefresh(string refresh, int id, Role role)
    {
        return GenerateAccessToken(id, role);
    }

    public TimeSpan GetRefreshTokenLifeTimeInMinutes()
    {
        TimeSpan refreshTokenLifeTime = TimeSpan.FromMinutes(_authSetting.RefreshTokenLifetime);

        return refreshTokenLifeTime;
    }
}
