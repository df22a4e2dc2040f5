/*
 * Token settings holder. GetSymmetricSecurityKey turns Key's UTF-8 bytes into a signing key. It
 * builds a new key object on every call, and changing Key changes every key produced afterwards.
 */
using Microsoft.IdentityModel.Tokens;
using System.Text;

namespace Web.Infrastructure.Settings;

public class AuthSetting
{
    public string Issuer { get; set; } = null!;
    public string Audience { get; set; } = null!;
    public string Key { get; set; } = null!;
    public int Lifetime { get; set; }
    public int RefreshTokenLifetime { get; set; }

    public SymmetricSecurityKey GetSymmetricSecurityKey()
    {
        return new SymmetricSecurityKey(Encoding.UTF8.GetBytes(Key));
    }
}
