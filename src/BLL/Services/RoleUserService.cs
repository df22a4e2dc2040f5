/*
 * Base for services that manage one role of User. The role given to the constructor filters every
 * query through Query, and is stamped onto new users together with a salted password hash. GetAll,
 * Block and the inherited GetById, UpdateEntity and Delete therefore never touch users of another
 * role.
 */
using AutoMapper;
using DAL;
using DAL.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Web.Infrastructure.Settings;

namespace BLL.Services;

public abstract class RoleUserService<TDTO> : EntityService<User, TDTO>
{
    private readonly Role _role;
    private readonly string _globalSalt;

    protected RoleUserService(Role role, IDbContextFactory<AppDbContext> contextFactory, IMapper mapper, IOptions<AppSettings> appSettings)
        : base(contextFactory, mapper)
    {
        _role = role;
        // The salt is read once, at construction, from AppSettings.
        _globalSalt = appSettings.Value.GlobalSalt;
    }

    protected override IQueryable<User> Query(AppDbContext db) => db.Users.Where(u => u.Role == _role);

    public Task<IEnumerable<TDTO>> GetAll() => GetAll(u => true);

    /// <summary>
    /// Role is set after mapping, so the input cannot choose it. PasswordHash is replaced by the
    /// hash of whatever value mapping left in it, combined with the global salt.
    /// </summary>
    protected Task<int> CreateUser(object item) => CreateEntity(item, user =>
    {
        user.Role = _role;
        user.PasswordHash = PasswordHasher.Hash(user.PasswordHash, _globalSalt);
    });

    public async Task Block(int id, bool blocked)
    {
        using var db = _contextFactory.CreateDbContext();
        var status = blocked ? UserStatus.Blocked : UserStatus.Active;
        // Updates the status and UpdateTime in the database without loading the user; a missing id
        // or a user of another role changes nothing.
        await Query(db).Where(u => u.Id == id).ExecuteUpdateAsync(s => s.SetProperty(u => u.Status, status).SetProperty(u => u.UpdateTime, DateTime.UtcNow));
    }
}
