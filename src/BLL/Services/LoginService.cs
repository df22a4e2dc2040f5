/*
 * Authenticates users by email and password against PBKDF2 hashes, stores and checks refresh
 * tokens, and issues temporary reset passwords. Each method opens its own short-lived context from
 * the factory. ResetPassword stores a second hash beside the regular one, and Login accepts
 * either; when the reset hash matches, it becomes the regular hash. Blocked users are filtered out
 * of both Login and VerifyRefreshToken.
 */
using AutoMapper;
using BLL.DTO.Users;
using BLL.Interfaces;
using DAL;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using System.Security.Cryptography;
using Web.Infrastructure.Settings;

namespace BLL.Services;

public class LoginService : ILoginService
{
    private readonly IDbContextFactory<AppDbContext> _contextFactory;
    private readonly IMapper _mapper;
    private readonly string _globalSalt;

    public LoginService(IDbContextFactory<AppDbContext> contextFactory, IMapper mapper, IOptions<AppSettings> appSettings)
    {
        _contextFactory = contextFactory;
        _mapper = mapper;
        _globalSalt = appSettings.Value.GlobalSalt;
    }

    /// <summary>
    /// Several rows may share an email, so every non-blocked one is loaded and checked in memory.
    /// The regular hash is tried before any reset hash, so requesting a reset leaves the old
    /// password working until the new one is used. Returns null when nothing matches.
    /// </summary>
    public async Task<UserDTO?> Login(string email, string password)
    {
        using var db = _contextFactory.CreateDbContext();
        var users = await db.Users.Where(u => u.Email == email && u.Status != UserStatus.Blocked).ToListAsync();
        var user = users.FirstOrDefault(u => PasswordHasher.Verify(password, _globalSalt, u.PasswordHash));
        var reset = user == null ? users.FirstOrDefault(u => u.ResetPasswordHash != null && PasswordHasher.Verify(password, _globalSalt, u.ResetPasswordHash)) : null;
        if (reset != null)
        {
            // The mailed password replaces the old one when it is first used.
            reset.PasswordHash = reset.ResetPasswordHash!;
            reset.ResetPasswordHash = null;
            await db.SaveChangesAsync();
        }
        return _mapper.Map<UserDTO?>(user ?? reset);
    }

    public async Task UpdateRefreshToken(int id, string refreshToken, TimeSpan refreshTokenLifetime)
    {
        using var db = _contextFactory.CreateDbContext();
        // Expiry is the current UTC time plus the lifetime. The update runs in the database
        // without loading the user, and an unknown id changes no rows.
        var expiryTime = DateTime.UtcNow.Add(refreshTokenLifetime);
        await db.Users.Where(u => u.Id == id).ExecuteUpdateAsync(s => s.SetProperty(u => u.RefreshToken, refreshToken).SetProperty(u => u.RefreshTokenExpiryTime, expiryTime));
    }

    public async Task<UserDTO?> VerifyRefreshToken(string refreshToken)
    {
        using var db = _contextFactory.CreateDbContext();
        var user = await db.Users.FirstOrDefaultAsync(u => u.RefreshToken == refreshToken && u.RefreshTokenExpiryTime > DateTime.UtcNow && u.Status != UserStatus.Blocked);
        return _mapper.Map<UserDTO?>(user);
    }

    public async Task<string?> ResetPassword(string email)
    {
        using var db = _contextFactory.CreateDbContext();
        var user = await db.Users.FirstOrDefaultAsync(u => u.Email == email);
        if (user == null)
        {
            return null;
        }

        // Six random bytes give a 12-character hex password; only its hash is stored, and the
        // plain text goes back to the caller.
        var newPassword = Convert.ToHexString(RandomNumberGenerator.GetBytes(6));
        user.ResetPasswordHash = PasswordHasher.Hash(newPassword, _globalSalt);
        user.UpdateTime = DateTime.UtcNow;
        await db.SaveChangesAsync();
        return newPassword;
    }
}
