/*
 * Quartz job that reads an integer "flatId" from the merged job data map and asks the expenses
 * service to generate new tenant invoices for that flat.
 */
using BLL.Interfaces;
using Quartz;

namespace API.Infrastructure.Quartz.Jobs;

public class AutogenerateInvoiceJob : IJob
{
    private readonly IExpensesService _expensesService;

    public AutogenerateInvoiceJob(IExpensesService expensesService)
    {
        _expensesService = expensesService;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        var dataMap = context.MergedJobDataMap;

        var flatId = dataMap.GetInt("flatId");

        await _expensesService.GenerateNewTenantInvoices(flatId);
    }
}
