/*
 * End-to-end tests of expenses and invoices over the HTTP API, sharing the api collection's
 * database. Each test makes its own flat with a unique title, so that flat's lists hold only the
 * test's own records. Files are sent as multipart parts and read back as fileNames, and enum
 * fields go in as names and come back as numbers.
 */
using BLL.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using OfficeOpenXml;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace Web.Tests;

[Collection("api")]
public class ExpensesAndInvoiceTests(ApiFactory api)
{
    /// <summary>
    /// Returns the largest expense id on the flat, taken as the one just created.
    /// </summary>
    private static async Task<int> CreateExpense(HttpClient admin, int flatId, string type, string status, decimal value, DateTime start, params string[] files)
    {
        var fields = new { Type = type, Status = status, Value = value, AccountNumber = "PL10", Comment = "monthly", StartDate = new DateTimeOffset(start).ToUnixTimeSeconds(), FlatId = flatId };
        Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/Expenses/Create", ApiFactory.Form(fields, files))).StatusCode);
        return (await admin.GetFromJsonAsync<JsonElement[]>($"/api/Expenses/GetAllByFlatId?flatId={flatId}"))!.Max(e => e.GetProperty("id").GetInt32());
    }

    private static async Task CreateInvoice(HttpClient admin, int flatId, string title, params string[] files)
    {
        // The value 120.5 passes through the invariant-culture form, so it arrives with a decimal
        // point.
        var fields = new { Status = "Unpaid", Title = title, Description = "d", Value = 120.5m, Comment = "c", EndTime = 1798761600, FlatId = flatId };
        Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/Invoice/Create", ApiFactory.Form(fields, files))).StatusCode);
    }

    [Fact]
    public async Task Expenses_with_files_create_get_update_and_delete()
    {
        var admin = await api.Admin();
        var flatId = await ApiFactory.CreateFlat(admin, "Expenses flat");
        var id = await CreateExpense(admin, flatId, "Water_Sewage", "Active", 80, new DateTime(2026, 1, 1), "water.pdf");

        var expense = await admin.GetFromJsonAsync<JsonElement>($"/api/Expenses/GetById?id={id}");
        // The type sent as the name Water_Sewage comes back as the number 3.
        Assert.Equal(3, expense.GetProperty("type").GetInt32());
        Assert.Equal(1767225600, expense.GetProperty("startDate").GetInt64());
        Assert.Equal(["water.pdf"], expense.GetProperty("fileNames").EnumerateArray().Select(n => n.GetString()));

        // The update adds one more file and sends no FlatId, AccountNumber or Comment.
        var update = ApiFactory.Form(new { Id = id, Type = "Cleaning", Status = "Inactive", StartDate = 1767225600, Value = 95 }, "cleaning.pdf");
        Assert.Equal(HttpStatusCode.OK, (await admin.PutAsync("/api/Expenses/Update", update)).StatusCode);
        expense = await admin.GetFromJsonAsync<JsonElement>($"/api/Expenses/GetById?id={id}");
        Assert.Equal(95, expense.GetProperty("value").GetDecimal());
        Assert.Equal(1, expense.GetProperty("status").GetInt32());
        // There are two file names afterwards: the file added by the update joins the one from
        // creation rather than replacing it.
        Assert.Equal(2, expense.GetProperty("fileNames").GetArrayLength());

        await admin.DeleteAsync($"/api/Expenses/Delete?id={id}");
        // The flat had one expense, so after the delete its list is empty.
        Assert.Empty((await admin.GetFromJsonAsync<JsonElement[]>($"/api/Expenses/GetAllByFlatId?flatId={flatId}"))!);
    }

    [Fact]
    public async Task Report_is_a_downloadable_sheet_of_the_flats_expenses()
    {
        var admin = await api.Admin();
        var flatId = await ApiFactory.CreateFlat(admin, "Report flat");
        var first = await CreateExpense(admin, flatId, "Rent", "Active", 2500, DateTime.UtcNow, "rent.pdf");
        var second = await CreateExpense(admin, flatId, "Fees", "Active", 40, DateTime.UtcNow, "fees.pdf");

        // A client without a token gets 401 from the export.
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.CreateClient().GetAsync($"/api/Expenses/ExportOrdersToXLSX?flatId={flatId}")).StatusCode);
        var url = await admin.GetFromJsonAsync<string>($"/api/Expenses/ExportOrdersToXLSX?flatId={flatId}");
        // The export returns a URL; only its path and query are requested, so the test client's
        // own host serves the file.
        var file = await admin.GetByteArrayAsync(new Uri(url!).PathAndQuery);

        using var package = new ExcelPackage(new MemoryStream(file));
        var sheet = package.Workbook.Worksheets["Payments"];
        Assert.Equal(["ID", "Type", "Data"], new[] { 1, 2, 3 }.Select(c => sheet.Cells[1, c].Text));
        // Rows follow creation order: row 2 holds the rent expense and row 3 the fees expense.
        Assert.Equal([first.ToString(), "Rent", second.ToString(), "Fees"], new[] { sheet.Cells[2, 1], sheet.Cells[2, 2], sheet.Cells[3, 1], sheet.Cells[3, 2] }.Select(c => c.Text));
        // StartsWith allows for however the cell formats the value after 2500.
        Assert.StartsWith("2500", sheet.Cells[2, 3].Text);
        // Row 4 is empty, so the sheet holds only this flat's two expenses.
        Assert.Equal("", sheet.Cells[4, 1].Text);
    }

    [Fact]
    public async Task New_tenant_invoices_come_from_the_active_expenses_that_have_started()
    {
        var admin = await api.Admin();
        var flatId = await ApiFactory.CreateFlat(admin, "Generated invoices flat");
        // Of the three expenses, only Battery is both active and already started: Cleaning is
        // inactive, and Fees starts a month from now.
        await CreateExpense(admin, flatId, "Battery", "Active", 60, DateTime.UtcNow.AddDays(-3), "battery.pdf");
        await CreateExpense(admin, flatId, "Cleaning", "Inactive", 30, DateTime.UtcNow.AddDays(-3), "cleaning.pdf");
        await CreateExpense(admin, flatId, "Fees", "Active", 20, DateTime.UtcNow.AddMonths(1), "fees.pdf");

        // Called on the service from the host's container rather than over HTTP.
        await api.Services.GetRequiredService<IExpensesService>().GenerateNewTenantInvoices(flatId);

        var invoice = (await admin.GetFromJsonAsync<JsonElement[]>($"/api/Invoice/GetAllByFlatId?flatId={flatId}"))!.Single();
        Assert.Equal("Battery", invoice.GetProperty("title").GetString());
        Assert.Equal(60, invoice.GetProperty("value").GetDecimal());
        Assert.Equal(0, invoice.GetProperty("status").GetInt32());
        var now = DateTime.UtcNow;
        // The expected end time is the last second of the current UTC month; in a 30-day month
        // that is day 30 at 23:59:59.
        var endOfMonth = new DateTimeOffset(now.Year, now.Month, DateTime.DaysInMonth(now.Year, now.Month), 23, 59, 59, TimeSpan.Zero);
        Assert.Equal(endOfMonth.ToUnixTimeSeconds(), invoice.GetProperty("endTime").GetInt64());
    }

    [Fact]
    public async Task Invoices_with_files_create_get_update_and_delete()
    {
        var admin = await api.Admin();
        var flatId = await ApiFactory.CreateFlat(admin, "Invoice flat");
        await CreateInvoice(admin, flatId, "January", "january.pdf");
        // The flat is new, so Single finds exactly this invoice.
        var id = (await admin.GetFromJsonAsync<JsonElement[]>($"/api/Invoice/GetAllByFlatId?flatId={flatId}"))!.Single().GetProperty("id").GetInt32();

        var invoice = await admin.GetFromJsonAsync<JsonElement>($"/api/Invoice/GetById?id={id}");
        Assert.Equal(1798761600, invoice.GetProperty("endTime").GetInt64());
        Assert.Equal(["january.pdf"], invoice.GetProperty("fileNames").EnumerateArray().Select(n => n.GetString()));

        // Description and Comment are left out of the update form.
        var update = ApiFactory.Form(new { Id = id, Status = "Paid", Title = "January paid", Value = 120.5m, EndTime = 1798761600 }, "receipt.pdf");
        Assert.Equal(HttpStatusCode.OK, (await admin.PutAsync("/api/Invoice/Update", update)).StatusCode);
        invoice = await admin.GetFromJsonAsync<JsonElement>($"/api/Invoice/GetById?id={id}");
        Assert.Equal("January paid", invoice.GetProperty("title").GetString());
        // Paid comes back as status 1.
        Assert.Equal(1, invoice.GetProperty("status").GetInt32());
        // The receipt joins january.pdf rather than replacing it.
        Assert.Equal(2, invoice.GetProperty("fileNames").GetArrayLength());

        await admin.DeleteAsync($"/api/Invoice/Delete?id={id}");
        Assert.Empty((await admin.GetFromJsonAsync<JsonElement[]>($"/api/Invoice/GetAllByFlatId?flatId={flatId}"))!);
    }

    [Fact]
    public async Task Invoices_by_landlord_are_those_of_the_landlords_flats()
    {
        var admin = await api.Admin();
        var landlordId = await ApiFactory.CreateUser(admin, "Landlord", "invoice-owner@hmgt.test");
        await CreateInvoice(admin, await ApiFactory.CreateFlat(admin, "Owned flat 1", landlordId), "Owned 1", "a.pdf");
        await CreateInvoice(admin, await ApiFactory.CreateFlat(admin, "Owned flat 2", landlordId), "Owned 2", "b.pdf");
        await CreateInvoice(admin, await ApiFactory.CreateFlat(admin, "Not owned flat"), "Not owned", "c.pdf");

        var invoices = await admin.GetFromJsonAsync<JsonElement[]>($"/api/Invoice/GetAllByLandlordId?landlordId={landlordId}");
        // Only invoices of this landlord's flats come back, in the order the flats were created;
        // the unowned flat's invoice is left out.
        Assert.Equal(["Owned 1", "Owned 2"], invoices!.Select(i => i.GetProperty("title").GetString()));
    }
}
