using System.Security.Cryptography;
using System.Text;

namespace BLL.Services;

public static class PasswordHasher
{
    public static string Hash(string password, string globalSalt)
    {
        var hash = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(globalSalt), 100_000, HashAlgorithmName.SHA256, 32);
        return Convert.ToBase64String(hash);
    }
}
