using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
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
    /// <summary>
    /// Connection string without a database name; callers append postgres for maintenance or
    /// hmgt_tests for the app.
    /// </summary>
    private const string Server = "Host=localhost;Port=5432;Username=postgres;Password=postgres;Database=";

    /// <summary>
    /// A new folder name for each factory, so mail from earlier runs is never mixed in.
    /// </summary>
    public string MailFolder { get; } = Path.Combine(Path.GetTempPath(), "hmgt-mail-" + Guid.NewGuid().ToString("N"));
    private readonly CancellationTokenSource _smtpStop = new();
    private readonly int _smtpPort;

    public ApiFactory()
    {
        using (var connection = new NpgsqlConnection(Server + "postgres"))
        {
            connection.Open();
            // FORCE ends other sessions so they cannot hold up the drop; the app's EnsureCreated
            // then builds hmgt_tests afresh.
            new NpgsqlCommand("DROP DATABASE IF EXISTS hmgt_tests WITH (FORCE)", connection).ExecuteNonQuery();
        }

        // Binding to port 0 lets the OS pick a free port, which is read and then released for the
        // SMTP server.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _smtpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // Not awaited: the server runs in the background until Dispose cancels _smtpStop.
        _ = SmtpStub.Program.Run(_smtpPort, "noreply@hmgt.local", "change-this-smtp-password", MailFolder, _smtpStop.Token);
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("ConnectionStrings:DefaultConnection", Server + "hmgt_tests");
        builder.UseSetting("EmailSettings:PrimaryPort", _smtpPort.ToString());
    }

    // The database is new for each run, so are the files stored with its records.
    protected override IHost CreateHost(IHostBuilder builder)
    {
        var host = base.CreateHost(builder);
        // Deleted after the host is built and before it serves any request.
        var appData = Path.Combine(host.Services.GetRequiredService<IWebHostEnvironment>().ContentRootPath, "App_Data");
        if (Directory.Exists(appData))
        {
            Directory.Delete(appData, true);
        }
        return host;
    }

    protected override void Dispose(bool disposing)
    {
        _smtpStop.Cancel();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Fails the test unless login returns 200, then attaches the returned accessToken as a Bearer
    /// header to every later request of this client.
    /// </summary>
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
        // Status 0 is the first UserStatus member, Active. The new id is found by email in GetAll,
        // and Single throws if that email was already used in the run.
        var response = await admin.PostAsJsonAsync($"/api/{kind}/Create", new { email, password, firstName = "F", lastName = "L", status = 0 });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var all = await admin.GetFromJsonAsync<JsonElement[]>($"/api/{kind}/GetAll");
        return all!.Single(u => u.GetProperty("email").GetString() == email).GetProperty("id").GetInt32();
    }

    public static async Task<int> CreateFlat(HttpClient admin, string title, int? landlordId = null)
    {
        // Only the address, price, yearBuilt and landlordId are sent; the id is then looked up by
        // title, which must be unique across the run.
        var flat = new { title, city = "Warsaw", street = "Long", building = "1", postcode = "00-001", price = 2500, yearBuilt = 946684800, landlordId };
        Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("/api/Flat/Create", flat)).StatusCode);
        var all = await admin.GetFromJsonAsync<JsonElement[]>("/api/Flat/GetAll");
        return all!.Single(f => f.GetProperty("title").GetString() == title).GetProperty("id").GetInt32();
    }

    // A multipart form of the fields' properties, with one "Files" part for each file name (its content is "content of <name>").
    public static MultipartFormDataContent Form(object fields, params string[] fileNames)
    {
        var form = new MultipartFormDataContent();
        foreach (var property in fields.GetType().GetProperties())
        {
            // Invariant culture keeps decimals such as 120.5 from being written with a comma under
            // other locales.
            form.Add(new StringContent(Convert.ToString(property.GetValue(fields), System.Globalization.CultureInfo.InvariantCulture)!), property.Name);
        }
        foreach (var name in fileNames)
        {
            // Every file goes under the part name Files, with its own file name.
            form.Add(new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes("content of " + name)), "Files", name);
        }
        return form;
    }

    public static async Task<int> CreateContract(HttpClient admin, int flatId, int tenantId, int employeeId, DateTime start, DateTime end, decimal rentPrice, params string[] fileNames)
    {
        // Status is sent as its name and dates as Unix seconds; the largest contract id on the
        // flat is taken as the one just created.
        var fields = new { Status = "Active", StartDate = new DateTimeOffset(start).ToUnixTimeSeconds(), EndDate = new DateTimeOffset(end).ToUnixTimeSeconds(), RentPrice = rentPrice, HGMTFee = 100, FlatId = flatId, TenantId = tenantId, EmployeeId = employeeId };
        Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/RentalContract/Create", Form(fields, fileNames))).StatusCode);
        var all = await admin.GetFromJsonAsync<JsonElement[]>($"/api/RentalContract/GetAllByFlatId?flatId={flatId}");
        return all!.Max(c => c.GetProperty("id").GetInt32());
    }

    public static async Task<int> MyId(HttpClient client) => (await client.GetFromJsonAsync<JsonElement>("/api/User/GetProfile")).GetProperty("id").GetInt32();
}

/// <summary>
/// Classes in the api collection share one ApiFactory, and xUnit does not run them in parallel.
/// </summary>
[CollectionDefinition("api")]
public class ApiCollection : ICollectionFixture<ApiFactory>
{
}
