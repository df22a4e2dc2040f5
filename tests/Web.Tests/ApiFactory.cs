using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Npgsql;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.Json;
using Xunit;

namespace Web.Tests;

// One program for the whole run: a fresh PostgreSQL database and the SMTP stand-in writing mail into MailFolder.
public class ApiFactory : WebApplicationFactory<Program>
{
    public const string AdminEmail = "admin@hmgt.local";
    public const string AdminPassword = "change-this-admin-password";
    private const string Server = "Host=localhost;Port=5432;Username=postgres;Password=postgres;Database=";

    public string MailFolder { get; } = Path.Combine(Path.GetTempPath(), "hmgt-mail-" + Guid.NewGuid().ToString("N"));
    private readonly CancellationTokenSource _smtpStop = new();
    private readonly int _smtpPort;

    public ApiFactory()
    {
        using (var connection = new NpgsqlConnection(Server + "postgres"))
        {
            connection.Open();
            new NpgsqlCommand("DROP DATABASE IF EXISTS hmgt_tests WITH (FORCE)", connection).ExecuteNonQuery();
        }

        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _smtpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _ = SmtpStub.Program.Run(_smtpPort, "noreply@hmgt.local", "change-this-smtp-password", MailFolder, _smtpStop.Token);
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("ConnectionStrings:DefaultConnection", Server + "hmgt_tests");
        builder.UseSetting("EmailSettings:PrimaryPort", _smtpPort.ToString());
    }

    protected override void Dispose(bool disposing)
    {
        _smtpStop.Cancel();
        base.Dispose(disposing);
    }

    public async Task<HttpClient> LoginAs(string email, string password)
    {
        var client = CreateClient();
        var response = await client.PostAsJsonAsync("/api/Guest/LoginEmail", new { email, password });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var tokens = await response.Content.ReadFromJsonAsync<JsonElement>();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", tokens.GetProperty("accessToken").GetString());
        return client;
    }

    public Task<HttpClient> Admin() => LoginAs(AdminEmail, AdminPassword);

    // Creates a tenant or landlord ("Tenant" / "Landlord") and returns its id.
    public static async Task<int> CreateUser(HttpClient admin, string kind, string email, string password = "secret-pass")
    {
        var response = await admin.PostAsJsonAsync($"/api/{kind}/Create", new { email, password, firstName = "F", lastName = "L", status = 0 });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var all = await admin.GetFromJsonAsync<JsonElement[]>($"/api/{kind}/GetAll");
        return all!.Single(u => u.GetProperty("email").GetString() == email).GetProperty("id").GetInt32();
    }
}

[CollectionDefinition("api")]
public class ApiCollection : ICollectionFixture<ApiFactory>
{
}
