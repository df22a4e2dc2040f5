/*
 * Drives flats and rental contracts through the API with an admin client. It covers a flat's
 * lifecycle, a create refused for lacking a title, and the queries that pair each flat with its
 * current contract. It also covers flat lists by tenant and by employee, and a contract with
 * attached files that is updated and deleted. Users, flats and contracts are made through
 * ApiFactory helpers, and results are read back through the same API. The contract test also looks
 * for its stored file on disk under the host's content root. Dates are passed and returned as Unix
 * seconds.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace Web.Tests;

[Collection("api")]
public class FlatAndContractTests(ApiFactory api)
{
    /// <summary>
    /// Reads the id property of one JSON item; used here for flats, tenants and employees alike.
    /// </summary>
    private static int Id(JsonElement item) => item.GetProperty("id").GetInt32();

    [Fact]
    public async Task Flat_create_get_update_and_delete()
    {
        var admin = await api.Admin();
        var landlordId = await ApiFactory.CreateUser(admin, "Landlord", "flat-owner@hmgt.test");
        var id = await ApiFactory.CreateFlat(admin, "Flat lifecycle", landlordId);

        var flat = await admin.GetFromJsonAsync<JsonElement>($"/api/Flat/GetById?id={id}");
        // yearBuilt is returned as Unix seconds; this is the value expected for a flat made by
        // CreateFlat.
        Assert.Equal(946684800, flat.GetProperty("yearBuilt").GetInt64());
        Assert.Equal(landlordId, flat.GetProperty("landlordId").GetInt32());
        Assert.Equal(id, Id((await admin.GetFromJsonAsync<JsonElement[]>($"/api/Flat/GetAllByLandlordId?landlordId={landlordId}"))!.Single()));

        // Update takes the whole flat, so every field is sent, keeping the created flat's id and
        // landlord.
        var changed = new { id, title = "Flat lifecycle 2", city = "Cracow", street = "Short", building = "2", postcode = "30-001", countRooms = 3, yearBuilt = 0, landlordId };
        Assert.Equal(HttpStatusCode.OK, (await admin.PutAsJsonAsync("/api/Flat/Update", changed)).StatusCode);
        flat = await admin.GetFromJsonAsync<JsonElement>($"/api/Flat/GetById?id={id}");
        Assert.Equal("Cracow", flat.GetProperty("city").GetString());
        Assert.Equal(3, flat.GetProperty("countRooms").GetInt32());

        // The delete's status is not checked; the flat's absence from GetAll is what proves the
        // delete worked.
        await admin.DeleteAsync($"/api/Flat/Delete?id={id}");
        Assert.DoesNotContain((await admin.GetFromJsonAsync<JsonElement[]>("/api/Flat/GetAll"))!, f => Id(f) == id);
    }

    [Fact]
    public async Task Flat_create_without_title_is_wrong_data()
    {
        var admin = await api.Admin();
        // Sends city, street, building and postcode but no title, which must give 400 with code
        // 102.
        var response = await admin.PostAsJsonAsync("/api/Flat/Create", new { city = "Warsaw", street = "Long", building = "1", postcode = "00-001" });
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal(102, (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("code").GetInt32());
    }

    [Fact]
    public async Task Actual_contract_is_the_active_one_whose_period_holds_today()
    {
        var admin = await api.Admin();
        var employeeId = await ApiFactory.MyId(admin);
        var landlordId = await ApiFactory.CreateUser(admin, "Landlord", "actual-owner@hmgt.test");
        var tenantId = await ApiFactory.CreateUser(admin, "Tenant", "actual-tenant@hmgt.test");
        var current = await ApiFactory.CreateFlat(admin, "Actual current", landlordId);
        var past = await ApiFactory.CreateFlat(admin, "Actual past", landlordId);
        var none = await ApiFactory.CreateFlat(admin, "Actual none", landlordId);
        // Periods are set relative to the current UTC time. The current flat's contract runs from
        // a month ago to eleven months ahead, the past flat's contract ended a year ago, and the
        // third flat gets no contract.
        var today = DateTime.UtcNow;
        await ApiFactory.CreateContract(admin, current, tenantId, employeeId, today.AddMonths(-1), today.AddMonths(11), 3100);
        await ApiFactory.CreateContract(admin, past, tenantId, employeeId, today.AddYears(-2), today.AddYears(-1), 1900);

        var all = await admin.GetFromJsonAsync<JsonElement[]>("/api/Flat/GetAllWithActualContract");
        var byLandlord = await admin.GetFromJsonAsync<JsonElement[]>($"/api/Flat/GetAllWithActualContractByLandlordId?landlordId={landlordId}");
        // All three of the landlord's flats are listed in the order they were created, including
        // those without a current contract.
        Assert.Equal(new[] { current, past, none }, byLandlord!.Select(f => Id(f.GetProperty("flat"))));
        var withContract = all!.Single(f => Id(f.GetProperty("flat")) == current);
        Assert.Equal(3100, withContract.GetProperty("rent").GetDecimal());
        Assert.Equal(tenantId, Id(withContract.GetProperty("actualContract").GetProperty("tenant")));
        Assert.Equal(employeeId, Id(withContract.GetProperty("actualContract").GetProperty("employee")));
        // The flat whose contract has expired and the flat with no contract both report a null
        // actualContract and a rent of 0. Only a contract whose period holds today counts.
        foreach (var flat in byLandlord!.Where(f => Id(f.GetProperty("flat")) != current))
        {
            Assert.Equal(JsonValueKind.Null, flat.GetProperty("actualContract").ValueKind);
            Assert.Equal(0, flat.GetProperty("rent").GetDecimal());
        }
    }

    [Fact]
    public async Task Flats_by_tenant_and_by_employee_are_those_with_a_contract_naming_them()
    {
        var admin = await api.Admin();
        var employeeId = await ApiFactory.MyId(admin);
        var tenantId = await ApiFactory.CreateUser(admin, "Tenant", "by-tenant@hmgt.test");
        var otherTenantId = await ApiFactory.CreateUser(admin, "Tenant", "by-other-tenant@hmgt.test");
        var rented = await ApiFactory.CreateFlat(admin, "By tenant rented");
        var other = await ApiFactory.CreateFlat(admin, "By tenant other");
        await ApiFactory.CreateContract(admin, rented, tenantId, employeeId, DateTime.UtcNow, DateTime.UtcNow.AddYears(1), 2000);
        await ApiFactory.CreateContract(admin, other, otherTenantId, employeeId, DateTime.UtcNow, DateTime.UtcNow.AddYears(1), 2000);

        var byTenant = await admin.GetFromJsonAsync<JsonElement[]>($"/api/Flat/GetAllByTenantId?tenantId={tenantId}");
        Assert.Equal(new[] { rented }, byTenant!.Select(Id));
        // The admin is the employee on both contracts, so both flats must be listed, whatever
        // other flats earlier tests in the collection have tied to the admin.
        var byEmployee = (await admin.GetFromJsonAsync<JsonElement[]>($"/api/Flat/GetAllEmployeeId?employeeId={employeeId}"))!.Select(Id).ToList();
        Assert.Contains(rented, byEmployee);
        Assert.Contains(other, byEmployee);
        // A tenant's id used as the employee id matches no contract, so the list is empty.
        Assert.Empty((await admin.GetFromJsonAsync<JsonElement[]>($"/api/Flat/GetAllEmployeeId?employeeId={tenantId}"))!);
    }

    [Fact]
    public async Task Rental_contract_with_files_create_get_update_and_delete()
    {
        var admin = await api.Admin();
        var employeeId = await ApiFactory.MyId(admin);
        var tenantId = await ApiFactory.CreateUser(admin, "Tenant", "contract-tenant@hmgt.test");
        var flatId = await ApiFactory.CreateFlat(admin, "Contract flat");
        // Created with one file, contract.pdf, which must be saved on disk in a folder named after
        // the contract id.
        var id = await ApiFactory.CreateContract(admin, flatId, tenantId, employeeId, new DateTime(2026, 1, 1), new DateTime(2027, 1, 1), 2800, "contract.pdf");

        var contract = await admin.GetFromJsonAsync<JsonElement>($"/api/RentalContract/GetById?id={id}");
        Assert.Equal("contract-tenant@hmgt.test", contract.GetProperty("tenant").GetProperty("email").GetString());
        Assert.Equal(employeeId, Id(contract.GetProperty("employee")));
        // startDate comes back as the Unix seconds of the start date passed to CreateContract.
        Assert.Equal(1767225600, contract.GetProperty("startDate").GetInt64());
        Assert.Equal(["contract.pdf"], contract.GetProperty("fileNames").EnumerateArray().Select(n => n.GetString()));
        var contentRoot = api.Services.GetRequiredService<IWebHostEnvironment>().ContentRootPath;
        Assert.True(File.Exists(Path.Combine(contentRoot, "App_Data", "rental-contracts", id.ToString(), "contract.pdf")));

        // The update goes as form data with one new file; both dates are given in Unix seconds.
        var update = ApiFactory.Form(new { Id = id, Status = "Inactive", StartDate = 1767225600, EndDate = 1798761600, RentPrice = 2900, HGMTFee = 90 }, "annex.pdf");
        Assert.Equal(HttpStatusCode.OK, (await admin.PutAsync("/api/RentalContract/Update", update)).StatusCode);
        contract = (await admin.GetFromJsonAsync<JsonElement[]>($"/api/RentalContract/GetAllByFlatId?flatId={flatId}"))!.Single();
        Assert.Equal(2900, contract.GetProperty("rentPrice").GetDecimal());
        // Status is returned as a number, and the Inactive sent above is expected as 1.
        Assert.Equal(1, contract.GetProperty("status").GetInt32());
        // The tenant is kept even though the update form does not name one.
        Assert.Equal("contract-tenant@hmgt.test", contract.GetProperty("tenant").GetProperty("email").GetString());
        var names = (await admin.GetFromJsonAsync<JsonElement>($"/api/RentalContract/GetById?id={id}")).GetProperty("fileNames");
        // The names are sorted because their order is not relied on. The annex is added next to
        // contract.pdf rather than replacing it.
        Assert.Equal(["annex.pdf", "contract.pdf"], names.EnumerateArray().Select(n => n.GetString()).Order());

        await admin.DeleteAsync($"/api/RentalContract/Delete?id={id}");
        Assert.Empty((await admin.GetFromJsonAsync<JsonElement[]>($"/api/RentalContract/GetAllByFlatId?flatId={flatId}"))!);
    }
}
