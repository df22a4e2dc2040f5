/*
 * Generic base for the per-entity services. Each operation opens its own AppDbContext from the
 * factory, runs one query or save, and disposes it, so no tracked entity outlives a call.
 * Subclasses narrow or extend every read, update and delete by overriding Query, and adjust new or
 * changed entities through the prepare callback.
 */
using AutoMapper;
using DAL;
using DAL.Entities;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace BLL.Services;

public abstract class EntityService<TEntity, TDTO> where TEntity : BaseEntity
{
    protected readonly IDbContextFactory<AppDbContext> _contextFactory;
    protected readonly IMapper _mapper;

    protected EntityService(IDbContextFactory<AppDbContext> contextFactory, IMapper mapper)
    {
        _contextFactory = contextFactory;
        _mapper = mapper;
    }

    /// <summary>
    /// RoleUserService adds a role filter and RentalContractService adds includes; both then apply
    /// to GetById, GetAll, UpdateEntity and Delete.
    /// </summary>
    protected virtual IQueryable<TEntity> Query(AppDbContext db) => db.Set<TEntity>();

    public async Task<TDTO> GetById(int id)
    {
        using var db = _contextFactory.CreateDbContext();
        // When no row matches, FirstOrDefaultAsync yields null, and that null is what the mapper
        // receives.
        return _mapper.Map<TDTO>(await Query(db).FirstOrDefaultAsync(e => e.Id == id));
    }

    protected async Task<IEnumerable<TDTO>> GetAll(Expression<Func<TEntity, bool>> filter)
    {
        using var db = _contextFactory.CreateDbContext();
        return _mapper.Map<List<TDTO>>(await Query(db).Where(filter).OrderBy(e => e.Id).ToListAsync());
    }

    protected async Task<int> CreateEntity(object item, Action<TEntity>? prepare = null)
    {
        using var db = _contextFactory.CreateDbContext();
        var entity = _mapper.Map<TEntity>(item);
        // Timestamps are set before prepare runs, so a callback could still change them.
        entity.CreateTime = entity.UpdateTime = DateTime.UtcNow;
        prepare?.Invoke(entity);
        db.Add(entity);
        await db.SaveChangesAsync();
        return entity.Id;
    }

    protected async Task UpdateEntity(int id, object item, Action<TEntity>? prepare = null)
    {
        using var db = _contextFactory.CreateDbContext();
        // FirstAsync throws when the id is missing, or when it belongs to a row that Query's
        // filter excludes.
        var entity = await Query(db).FirstAsync(e => e.Id == id);
        // Mapping by the runtime type selects the map registered for the concrete input, for
        // example FlatUpdateDTO.
        _mapper.Map(item, entity, item.GetType(), typeof(TEntity));
        entity.UpdateTime = DateTime.UtcNow;
        prepare?.Invoke(entity);
        await db.SaveChangesAsync();
    }

    public async Task Delete(int id)
    {
        using var db = _contextFactory.CreateDbContext();
        // Runs one DELETE without loading the row; an id that matches nothing, or falls outside
        // Query's filter, deletes nothing and raises no error.
        await Query(db).Where(e => e.Id == id).ExecuteDeleteAsync();
    }
}
