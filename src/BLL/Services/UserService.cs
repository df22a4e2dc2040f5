/*
 * Updates users through the EntityService base, hashing any new password with the configured
 * global salt.
 */
using AutoMapper;
using BLL.DTO.Users;
using BLL.Interfaces;
using DAL;
using DAL.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Web.Infrastructure.Settings;

namespace BLL.Services;

public class UserService : EntityService<User, UserDTO>, IUserService
{
    private readonly string _globalSalt;

    public UserService(IDbContextFactory<AppDbContext> contextFactory, IMapper mapper, IOptions<AppSettings> appSettings)
        : base(contextFactory, mapper)
    {
        _globalSalt = appSettings.Value.GlobalSalt;
    }

    public Task Update(UserUpdateDTO item) => UpdateEntity(item.Id, item, user =>
    {
        // A null or empty Password keeps the stored hash; a new one also clears any pending reset
        // hash, so a mailed reset password stops working.
        if (!string.IsNullOrEmpty(item.Password))
        {
            user.PasswordHash = PasswordHasher.Hash(item.Password, _globalSalt);
            user.ResetPasswordHash = null;
        }
    });
}
