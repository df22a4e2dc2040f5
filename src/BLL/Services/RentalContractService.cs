/*
 * Rental contract service whose Query always loads Tenant and Employee, so GetById and
 * GetAllByFlatId return contracts with those nested DTOs filled.
 */
using AutoMapper;
using BLL.DTO.RentalContract;
using BLL.Interfaces;
using DAL;
using DAL.Entities;
using Microsoft.EntityFrameworkCore;

namespace BLL.Services;

public class RentalContractService : EntityService<RentalContract, RentalContractDTO>, IRentalContractService
{
    public RentalContractService(IDbContextFactory<AppDbContext> contextFactory, IMapper mapper)
        : base(contextFactory, mapper)
    {
    }

    /// <summary>
    /// Without these includes, the nested Tenant and Employee in RentalContractDTO would stay
    /// empty.
    /// </summary>
    protected override IQueryable<RentalContract> Query(AppDbContext db) => db.RentalContracts.Include(c => c.Tenant).Include(c => c.Employee);

    /// <summary>
    /// Returns every contract of the flat, ordered by Id, not just the current one.
    /// </summary>
    public Task<IEnumerable<RentalContractDTO>> GetAllByFlatId(int flatId) => GetAll(c => c.FlatId == flatId);

    public Task<int> Create(RentalContractCreateDTO item) => CreateEntity(item);

    public Task Update(RentalContractUpdateDTO item) => UpdateEntity(item.Id, item);
}
