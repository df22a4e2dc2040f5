/*
 * Covers meters and inspections through the API, each created as form data with an attached file.
 * The meter test checks how enum fields and times come back, and that an update adds files. The
 * inspection test checks who may list inspections. It also reads, through a database context from
 * the host's factory, which employee the inspection was stored with.
 */
using DAL;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace Web.Tests;

[Collection("api")]
public class MeterAndInspectionTests(ApiFactory api)
{
    [Fact]
    public async Task Meter_with_files_create_get_update_and_delete()
    {
        var admin = await api.Admin();
        var flatId = await ApiFactory.CreateFlat(admin, "Meter flat");
        // Taken before the create so createTime, in Unix seconds, can be bounded from 5 seconds
        // before this moment to 60 after it.
        var before = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var create = ApiFactory.Form(new { Type = "Water", Category = "Individual", Value = 12.5m, FlatId = flatId }, "reading.jpg");
        Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/Meter/Create", create)).StatusCode);
        var id = (await admin.GetFromJsonAsync<JsonElement[]>($"/api/Meter/GetAllByFlatId?flatId={flatId}"))!.Single().GetProperty("id").GetInt32();

        var meter = await admin.GetFromJsonAsync<JsonElement>($"/api/Meter/GetById?id={id}");
        // Type comes back as a number: Water as 1 here, and Gas as 2 after the update.
        Assert.Equal(1, meter.GetProperty("type").GetInt32());
        Assert.Equal(12.5m, meter.GetProperty("value").GetDecimal());
        Assert.InRange(meter.GetProperty("createTime").GetInt64(), before - 5, before + 60);
        Assert.Equal(["reading.jpg"], meter.GetProperty("fileNames").EnumerateArray().Select(n => n.GetString()));

        var update = ApiFactory.Form(new { Id = id, Type = "Gas", Category = "Common", Value = 14 }, "reading-2.jpg");
        Assert.Equal(HttpStatusCode.OK, (await admin.PutAsync("/api/Meter/Update", update)).StatusCode);
        meter = await admin.GetFromJsonAsync<JsonElement>($"/api/Meter/GetById?id={id}");
        Assert.Equal(2, meter.GetProperty("type").GetInt32());
        Assert.Equal(14, meter.GetProperty("value").GetDecimal());
        // Two names after the update means reading-2.jpg was added and reading.jpg kept.
        Assert.Equal(2, meter.GetProperty("fileNames").GetArrayLength());

        await admin.DeleteAsync($"/api/Meter/Delete?id={id}");
        Assert.Empty((await admin.GetFromJsonAsync<JsonElement[]>($"/api/Meter/GetAllByFlatId?flatId={flatId}"))!);
    }

    [Fact]
    public async Task Inspection_records_its_employee_and_landlords_may_list_but_tenants_not()
    {
        var admin = await api.Admin();
        var landlordId = await ApiFactory.CreateUser(admin, "Landlord", "inspection-owner@hmgt.test");
        await ApiFactory.CreateUser(admin, "Tenant", "inspection-tenant@hmgt.test");
        var flatId = await ApiFactory.CreateFlat(admin, "Inspection flat", landlordId);
        Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/Inspection/Create", ApiFactory.Form(new { FlatId = flatId }, "kitchen.jpg"))).StatusCode);

        // Logs in with secret-pass, the password these tests use for every user made by
        // CreateUser.
        var landlord = await api.LoginAs("inspection-owner@hmgt.test", "secret-pass");
        var inspection = (await landlord.GetFromJsonAsync<JsonElement[]>($"/api/Inspection/GetAllByFlatId?flatId={flatId}"))!.Single();
        var id = inspection.GetProperty("id").GetInt32();
        // A new context from the factory reads the stored row directly, and the using block
        // disposes it before the file read.
        using (var db = api.Services.GetRequiredService<IDbContextFactory<AppDbContext>>().CreateDbContext())
        {
            // The inspection was posted without an employee, so it must be stored with the id of
            // the admin who created it.
            Assert.Equal(await ApiFactory.MyId(admin), db.Inspections.Single(i => i.Id == id).EmployeeId);
        }
        var file = await admin.GetStringAsync($"/api/File/GetFile?itemName=inspections&fileName=kitchen.jpg&id={id}");
        Assert.Equal("content of kitchen.jpg", file);

        var tenant = await api.LoginAs("inspection-tenant@hmgt.test", "secret-pass");
        // A tenant gets 403 for the same list the flat's landlord could read above.
        Assert.Equal(HttpStatusCode.Forbidden, (await tenant.GetAsync($"/api/Inspection/GetAllByFlatId?flatId={flatId}")).StatusCode);

        await admin.DeleteAsync($"/api/Inspection/Delete?id={id}");
        Assert.Empty((await admin.GetFromJsonAsync<JsonElement[]>($"/api/Inspection/GetAllByFlatId?flatId={flatId}"))!);
    }
}
