/*
 * Rental contract operations; GetAllByFlatId returns every contract of a flat, whatever its
 * status.
 */
using BLL.DTO.RentalContract;

namespace BLL.Interfaces;

public interface IRentalContractService
{
    Task<IEnumerable<RentalContractDTO>> GetAllByFlatId(int flatId);
    Task<RentalContractDTO> GetById(int id);
    Task<int> Create(RentalContractCreateDTO item);
    Task Update(RentalContractUpdateDTO item);
    Task Delete(int id);
}
