/*
 * Tenant user operations, parallel to ILandlordService with tenant-specific DTOs.
 */
using BLL.DTO.Tenant;

namespace BLL.Interfaces;

public interface ITenantService
{
    Task<IEnumerable<TenantDTO>> GetAll();
    Task<TenantDTO> GetById(int id);
    Task<int> Create(TenantCreateDTO item);
    Task Update(TenantUpdateDTO item);
    Task Block(int id, bool blocked);
    Task Delete(int id);
}
