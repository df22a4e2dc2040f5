using System.Security.Cryptography;
using System.Text;

namespace BLL.Services;

public static class PasswordHasher
{
    // Stored as "<user salt>:<hash>": the hash is salted with the global salt and a random salt of its own.
    public static string Hash(string password, string globalSalt)
    {
        var userSalt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
        // Base64 has no ':', so Verify's split finds this one: a 24-character salt, ':' and a
        // 44-character hash.
        return userSalt + ":" + Derive(password, globalSalt + userSalt);
    }

    // A stored hash without a user salt was made with the global salt alone.
    public static bool Verify(string password, string globalSalt, string storedHash)
    {
        var parts = storedHash.Split(':');
        return Derive(password, globalSalt + (parts.Length == 2 ? parts[0] : "")) == parts[^1];
    }

    private static string Derive(string password, string salt)
    {
        // Changing the iterations, the output length or the global salt makes every stored hash
        // fail Verify.
        var hash = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 100_000, HashAlgorithmName.SHA256, 32);
        return Convert.ToBase64String(hash);
    }
}
