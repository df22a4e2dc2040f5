/*
 * Landlord service: RoleUserService restricted to Role.Landlord, so every query, update, block and
 * delete sees only landlord users.
 */
using AutoMapper;
using BLL.DTO.Landlords;
using BLL.Interfaces;
using DAL;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Web.Infrastructure.Settings;

namespace BLL.Services;

public class LandlordService : RoleUserService<LandlordDTO>, ILandlordService
{
    public LandlordService(IDbContextFactory<AppDbContext> contextFactory, IMapper mapper, IOptions<AppSettings> appSettings)
        : base(Role.Landlord, contextFactory, mapper, appSettings)
    {
    }

    public Task<int> Create(LandlordCreateDTO item) => CreateUser(item);

    /// <summary>
    /// Updates skip CreateUser's hashing; the role filter makes the lookup throw if the id is not a
    /// landlord.
    /// </summary>
    public Task Update(LandlordUpdateDTO item) => UpdateEntity(item.Id, item);
}
