/*
 * Tests the tenant and landlord endpoints, which share one shape. The theory runs the same
 * lifecycle for both kinds, taking the route prefix from kind and the expected role number from
 * the same case. Blocking must stop both login and token refresh, and unblocking must restore
 * login. The two lists must not mix. Create must refuse missing fields and a tenant caller. Stored
 * password hashes are read straight from the database.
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
public class TenantAndLandlordTests(ApiFactory api)
{
    /// <summary>
    /// Each case pairs a route prefix with the role number the created user must report.
    /// </summary>
    [Theory]
    [InlineData("Tenant", 3)]
    [InlineData("Landlord", 2)]
    public async Task Create_get_update_block_and_delete(string kind, int role)
    {
        var admin = await api.Admin();
        // The address is built from kind, so each case makes its own user.
        var email = $"{kind.ToLower()}-life@hmgt.test";
        var before = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var id = await ApiFactory.CreateUser(admin, kind, email);

        var created = await admin.GetFromJsonAsync<JsonElement>($"/api/{kind}/GetById?id={id}");
        Assert.Equal(role, created.GetProperty("role").GetInt32());
        Assert.InRange(created.GetProperty("createTime").GetInt64(), before - 5, before + 60);
        var login = await api.CreateClient().PostAsJsonAsync("/api/Guest/LoginEmail", new { email, password = "secret-pass" });
        // The refresh token is taken before the block so the test can show afterwards that
        // blocking also voids it.
        var refreshToken = (await login.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("refreshToken").GetString();

        // accountNumber is sent for both kinds, but only a landlord is checked for it below.
        var update = await admin.PutAsJsonAsync($"/api/{kind}/Update", new { id, email, firstName = "Changed", status = 0, comment = "c", accountNumber = "PL61" });
        Assert.Equal(HttpStatusCode.OK, update.StatusCode);
        var updated = await admin.GetFromJsonAsync<JsonElement>($"/api/{kind}/GetById?id={id}");
        Assert.Equal("Changed", updated.GetProperty("firstName").GetString());
        if (kind == "Landlord")
        {
            Assert.Equal("PL61", updated.GetProperty("accountNumber").GetString());
        }

        // Blocking sets status to 1. Login then fails with code 102, and the earlier refresh token
        // gets 401.
        await admin.PutAsync($"/api/{kind}/Block?id={id}&blocked=true", null);
        Assert.Equal(1, (await admin.GetFromJsonAsync<JsonElement>($"/api/{kind}/GetById?id={id}")).GetProperty("status").GetInt32());
        var refused = await api.CreateClient().PostAsJsonAsync("/api/Guest/LoginEmail", new { email, password = "secret-pass" });
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
        Assert.Equal(102, (await refused.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("code").GetInt32());
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.CreateClient().GetAsync("/api/Guest/UpdateAccessToken?refreshToken=" + Uri.EscapeDataString(refreshToken!))).StatusCode);

        await admin.PutAsync($"/api/{kind}/Block?id={id}&blocked=false", null);
        Assert.Equal(0, (await admin.GetFromJsonAsync<JsonElement>($"/api/{kind}/GetById?id={id}")).GetProperty("status").GetInt32());
        // LoginAs is expected to succeed again once status is back to 0.
        await api.LoginAs(email, "secret-pass");

        await admin.DeleteAsync($"/api/{kind}/Delete?id={id}");
        var all = await admin.GetFromJsonAsync<JsonElement[]>($"/api/{kind}/GetAll");
        Assert.DoesNotContain(all!, u => u.GetProperty("id").GetInt32() == id);
    }

    [Fact]
    public async Task Tenants_and_landlords_are_kept_apart()
    {
        var admin = await api.Admin();
        var tenantId = await ApiFactory.CreateUser(admin, "Tenant", "apart-tenant@hmgt.test");
        var landlordId = await ApiFactory.CreateUser(admin, "Landlord", "apart-landlord@hmgt.test");

        var tenants = await admin.GetFromJsonAsync<JsonElement[]>("/api/Tenant/GetAll");
        var landlords = await admin.GetFromJsonAsync<JsonElement[]>("/api/Landlord/GetAll");
        Assert.DoesNotContain(tenants!, u => u.GetProperty("id").GetInt32() == landlordId);
        Assert.DoesNotContain(landlords!, u => u.GetProperty("id").GetInt32() == tenantId);
        // Asking the tenant route for a landlord's id gives 204 with no body instead of the
        // landlord.
        Assert.Equal(HttpStatusCode.NoContent, (await admin.GetAsync($"/api/Tenant/GetById?id={landlordId}")).StatusCode);

        // Both have the same password, yet each stored hash has a salt of its own.
        using var db = api.Services.GetRequiredService<IDbContextFactory<AppDbContext>>().CreateDbContext();
        // The two users' hashes must give two distinct values; equal hashes would count as one.
        Assert.Equal(2, db.Users.Where(u => u.Id == tenantId || u.Id == landlordId).Select(u => u.PasswordHash).Distinct().Count());
    }

    [Fact]
    public async Task Create_refuses_wrong_data_and_a_tenant_caller()
    {
        var admin = await api.Admin();
        // One body lacks an email and the other lacks a password, and both must be refused with
        // 400.
        var noEmail = await admin.PostAsJsonAsync("/api/Tenant/Create", new { password = "secret-pass", status = 0 });
        var noPassword = await admin.PostAsJsonAsync("/api/Landlord/Create", new { email = "no-pass@hmgt.test", status = 0 });
        Assert.Equal(HttpStatusCode.BadRequest, noEmail.StatusCode);
        Assert.Equal(102, (await noEmail.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("code").GetInt32());
        Assert.Equal(HttpStatusCode.BadRequest, noPassword.StatusCode);

        await ApiFactory.CreateUser(admin, "Tenant", "caller-tenant@hmgt.test");
        var tenant = await api.LoginAs("caller-tenant@hmgt.test", "secret-pass");
        // The body is valid, but a tenant's token is refused with 403, so the role check applies
        // on its own.
        var forbidden = await tenant.PostAsJsonAsync("/api/Tenant/Create", new { email = "x@hmgt.test", password = "secret-pass", status = 0 });
        Assert.Equal(HttpStatusCode.Forbidden, forbidden.StatusCode);
    }
}
