/*
 * Lists, creates and deletes a flat's inspections; Create returns the new id.
 */
using BLL.DTO.Inspection;

namespace BLL.Interfaces;

public interface IInspectionService
{
    Task<IEnumerable<InspectionDTO>> GetAllByFlatId(int flatId);
    Task<int> Create(InspectionCreateDTO item);
    Task Delete(int id);
}
