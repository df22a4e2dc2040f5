/*
 * Response pairing an access token with a refresh token, both set through the constructor.
 */
namespace Web.Models.API.Guest;

public class TokenVM
{
    public TokenVM(string accessToken, string refreshToken)
    {
        AccessToken = accessToken;
        RefreshToken = refreshToken;
    }

    public string AccessToken { get; set; }
    public string RefreshToken { get; set; }
}
