/*
 * Invoice service on top of EntityService: lists by flat or by landlord, creates, and updates
 * through the shared helpers.
 */
using AutoMapper;
using BLL.DTO.Invoices;
using BLL.Interfaces;
using DAL;
using DAL.Entities;
using Microsoft.EntityFrameworkCore;

namespace BLL.Services;

public class InvoiceService : EntityService<Invoice, InvoiceDTO>, IInvoiceService
{
    public InvoiceService(IDbContextFactory<AppDbContext> contextFactory, IMapper mapper)
        : base(contextFactory, mapper)
    {
    }

    public Task<IEnumerable<InvoiceDTO>> GetAllByFlatId(int flatId) => GetAll(i => i.FlatId == flatId);

    /// <summary>
    /// Filters through the Flat navigation, so EF Core joins each invoice to its flat; invoices
    /// whose flat has no landlord never match.
    /// </summary>
    public Task<IEnumerable<InvoiceDTO>> GetAllByLandlordId(int landlordId) => GetAll(i => i.Flat.LandlordId == landlordId);

    public Task<int> Create(InvoiceCreateDTO item) => CreateEntity(item);

    public Task Update(InvoiceUpdateDTO item) => UpdateEntity(item.Id, item);
}
