/*
 * Operations on a flat's expenses. Create returns an ExpensesNotifyDTO instead of a bare id.
 */
using BLL.DTO.Expenses;

namespace BLL.Interfaces;

public interface IExpensesService
{
    Task<IEnumerable<ExpensesDTO>> GetAllByFlatId(int flatId);
    Task<ExpensesDTO> GetById(int id);
    Task<ExpensesNotifyDTO> Create(ExpensesCreateDTO item);
    Task Update(ExpensesUpdateDTO item);
    Task Delete(int id);
    /// <summary>
    /// Turns the flat's current active expenses into new unpaid invoices.
    /// </summary>
    Task GenerateNewTenantInvoices(int flatId);
}
