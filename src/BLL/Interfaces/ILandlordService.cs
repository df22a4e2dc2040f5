/*
 * Landlord user operations; Block switches the user's status between blocked and active.
 */
using BLL.DTO.Landlords;

namespace BLL.Interfaces;

public interface ILandlordService
{
    Task<IEnumerable<LandlordDTO>> GetAll();
    Task<LandlordDTO> GetById(int id);
    Task<int> Create(LandlordCreateDTO item);
    Task Update(LandlordUpdateDTO item);
    Task Block(int id, bool blocked);
    Task Delete(int id);
}
