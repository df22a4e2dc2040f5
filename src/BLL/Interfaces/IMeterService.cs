/*
 * Reading, creating, updating and deleting a flat's meter records.
 */
using BLL.DTO.Meter;

namespace BLL.Interfaces;

public interface IMeterService
{
    Task<IEnumerable<MeterDTO>> GetAllByFlatId(int flatId);
    Task<MeterDTO> GetById(int id);
    Task<int> Create(MeterCreateDTO item);
    Task Update(MeterUpdateDTO item);
    Task Delete(int id);
}
