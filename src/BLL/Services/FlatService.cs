/*
 * Flat service: lists flats with several filters, creates and updates them, and builds summaries
 * that pair each flat with its current contract. Each list runs through EntityService.GetAll,
 * except the contract summaries, which use their own query.
 */
using AutoMapper;
using BLL.DTO.Flats;
using BLL.DTO.RentalContract;
using BLL.Interfaces;
using DAL;
using DAL.Entities;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace BLL.Services;

public class FlatService : EntityService<Flat, FlatDTO>, IFlatService
{
    public FlatService(IDbContextFactory<AppDbContext> contextFactory, IMapper mapper)
        : base(contextFactory, mapper)
    {
    }

    public Task<IEnumerable<FlatDTO>> GetAll() => GetAll(f => true);

    public Task<IEnumerable<FlatDTO>> GetAllByLandlordId(int landlordId) => GetAll(f => f.LandlordId == landlordId);

    /// <summary>
    /// Matches a flat if any of its contracts, past or present and of any status, names the tenant.
    /// </summary>
    public Task<IEnumerable<FlatDTO>> GetAllByTenantId(int tenantId) => GetAll(f => f.RentalContracts.Any(c => c.TenantId == tenantId));

    public Task<IEnumerable<FlatDTO>> GetAllByEmployeeId(int employeeId) => GetAll(f => f.RentalContracts.Any(c => c.EmployeeId == employeeId));

    public Task<IEnumerable<FlatContractDTO>> GetAllWithContract() => GetAllWithContract(f => true);

    public Task<IEnumerable<FlatContractDTO>> GetAllWithContractByLandlordId(int landlordId) => GetAllWithContract(f => f.LandlordId == landlordId);

    private async Task<IEnumerable<FlatContractDTO>> GetAllWithContract(Expression<Func<Flat, bool>> filter)
    {
        using var db = _contextFactory.CreateDbContext();
        var now = DateTime.UtcNow;
        // A contract is current when it is Active and now lies between its StartDate and EndDate,
        // both inclusive; only those contracts are loaded.
        var flats = await db.Flats.Where(filter).OrderBy(f => f.Id)
            .Include(f => f.RentalContracts.Where(c => c.Status == RentalContractStatus.Active && c.StartDate <= now && c.EndDate >= now))
                .ThenInclude(c => c.Tenant)
            .Include(f => f.RentalContracts)
                .ThenInclude(c => c.Employee)
            .ToListAsync();

        return flats.Select(flat =>
        {
            // If several contracts are current, whichever loaded first is used. With none,
            // contract is null, Rent becomes 0 and the mapper receives null.
            var contract = flat.RentalContracts.FirstOrDefault();
            return new FlatContractDTO
            {
                Flat = _mapper.Map<FlatDTO>(flat),
                ActualContract = _mapper.Map<RentalContractDTO?>(contract),
                Rent = contract?.RentPrice ?? 0
            };
        }).ToList();
    }

    public Task<int> Create(FlatCreateDTO item) => CreateEntity(item);

    public Task Update(FlatUpdateDTO item) => UpdateEntity(item.Id, item);
}
