/*
 * Flat operations of the business layer: listings filtered by landlord, tenant or employee,
 * listings paired with contracts, lookup by id, and create, update and delete, where Create
 * returns the new flat's id.
 */
using BLL.DTO.Flats;

namespace BLL.Interfaces;

public interface IFlatService
{
    Task<IEnumerable<FlatDTO>> GetAll();
    Task<IEnumerable<FlatDTO>> GetAllByLandlordId(int landlordId);
    Task<IEnumerable<FlatDTO>> GetAllByTenantId(int tenantId);
    Task<IEnumerable<FlatDTO>> GetAllByEmployeeId(int employeeId);
    Task<IEnumerable<FlatContractDTO>> GetAllWithContract();
    Task<IEnumerable<FlatContractDTO>> GetAllWithContractByLandlordId(int landlordId);
    Task<FlatDTO> GetById(int id);
    Task<int> Create(FlatCreateDTO item);
    Task Update(FlatUpdateDTO item);
    Task Delete(int id);
}
