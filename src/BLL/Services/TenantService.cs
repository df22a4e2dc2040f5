/*
 * Tenant service: RoleUserService restricted to Role.Tenant, with tenant-specific create and
 * update inputs.
 */
using AutoMapper;
using BLL.DTO.Tenant;
using BLL.Interfaces;
using DAL;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Web.Infrastructure.Settings;

namespace BLL.Services;

public class TenantService : RoleUserService<TenantDTO>, ITenantService
{
    public TenantService(IDbContextFactory<AppDbContext> contextFactory, IMapper mapper, IOptions<AppSettings> appSettings)
        : base(Role.Tenant, contextFactory, mapper, appSettings)
    {
    }

    public Task<int> Create(TenantCreateDTO item) => CreateUser(item);

    /// <summary>
    /// Plain mapped update; passwords are hashed only in CreateUser.
    /// </summary>
    public Task Update(TenantUpdateDTO item) => UpdateEntity(item.Id, item);
}
