/*
 * Invoice operations; invoices can be listed by flat or by the flat's landlord.
 */
using BLL.DTO.Invoices;

namespace BLL.Interfaces;

public interface IInvoiceService
{
    Task<IEnumerable<InvoiceDTO>> GetAllByFlatId(int flatId);
    /// <summary>
    /// Matches invoices through each invoice's flat, not through a landlord field on the invoice.
    /// </summary>
    Task<IEnumerable<InvoiceDTO>> GetAllByLandlordId(int landlordId);
    Task<InvoiceDTO> GetById(int id);
    Task<int> Create(InvoiceCreateDTO item);
    Task Update(InvoiceUpdateDTO item);
    Task Delete(int id);
}
