/*
 * Expense service for flats: list, create and update go through EntityService.
 * GenerateNewTenantInvoices turns the flat's current active expenses into unpaid invoices that
 * fall due at the end of the month.
 */
using AutoMapper;
using BLL.DTO.Expenses;
using BLL.Interfaces;
using DAL;
using DAL.Entities;
using Microsoft.EntityFrameworkCore;

namespace BLL.Services;

public class ExpensesService : EntityService<Expenses, ExpensesDTO>, IExpensesService
{
    public ExpensesService(IDbContextFactory<AppDbContext> contextFactory, IMapper mapper)
        : base(contextFactory, mapper)
    {
    }

    public Task<IEnumerable<ExpensesDTO>> GetAllByFlatId(int flatId) => GetAll(e => e.FlatId == flatId);

    public async Task<ExpensesNotifyDTO> Create(ExpensesCreateDTO item)
    {
        // Wraps the id produced by CreateEntity instead of returning it bare.
        return new ExpensesNotifyDTO { expensesId = await CreateEntity(item) };
    }

    public Task Update(ExpensesUpdateDTO item) => UpdateEntity(item.Id, item);

    public async Task GenerateNewTenantInvoices(int flatId)
    {
        using var db = _contextFactory.CreateDbContext();
        var now = DateTime.UtcNow;
        // Midnight on the first day of the current UTC month, moved one month ahead and then one
        // second back, gives 23:59:59 on the month's last day.
        var endOfMonth = new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(1).AddSeconds(-1);
        // An expense qualifies only if it is Active and has already started; a later StartDate is
        // skipped until a run after that date.
        var expenses = await db.Expenses
            .Where(e => e.FlatId == flatId && e.Status == ExpensesStatus.Active && e.StartDate <= now)
            .ToListAsync();

        // One invoice per qualifying expense, titled with the enum member name, such as
        // "Water_Sewage". Invoices already stored are not checked, so a second call adds a second
        // set. No qualifying expenses means nothing is saved.
        db.Invoices.AddRange(expenses.Select(e => new Invoice
        {
            FlatId = flatId,
            Title = e.Type.ToString(),
            Value = e.Value,
            Status = InvoiceStatus.Unpaid,
            EndTime = endOfMonth,
            CreateTime = now,
            UpdateTime = now
        }));
        await db.SaveChangesAsync();
    }
}
