/*
 * Configures and starts the web API: controllers, JWT bearer authentication, AutoMapper, settings
 * sections, a PostgreSQL context factory, transient services and Quartz jobs. Before serving, it
 * creates the database if absent, adds a column that older databases lack, runs the Quartz table
 * script, and seeds an admin account when no user has the configured email. On shutdown it stops
 * the scheduler.
 */
using API.Infrastructure;
using API.Infrastructure.Quartz;
using API.Infrastructure.Quartz.Jobs;
using BLL.Interfaces;
using BLL.Services;
using DAL;
using DAL.Entities;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Quartz;
using Web.Infrastructure.Settings;
using Web.Interfaces;
using Web.Services;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;
var configuration = builder.Configuration;

services.AddControllers();
// Invalid model state no longer produces the automatic 400 response; actions run with the invalid
// model instead.
services.Configure<ApiBehaviorOptions>(options => options.SuppressModelStateInvalidFilter = true);

var authSetting = configuration.GetSection(nameof(AuthSetting)).Get<AuthSetting>()!;
// Tokens are checked against the issuer, audience and signing key from the AuthSetting section,
// which is read once at startup.
services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme)
    .AddJwtBearer(options => options.TokenValidationParameters = new TokenValidationParameters
    {
        ValidIssuer = authSetting.Issuer,
        ValidAudience = authSetting.Audience,
        IssuerSigningKey = authSetting.GetSymmetricSecurityKey(),
        ValidateIssuerSigningKey = true
    });

services.AddAutoMapper(typeof(PLMappingProfile));
services.Configure<EmailSettings>(configuration.GetSection(nameof(EmailSettings)));
services.Configure<AuthSetting>(configuration.GetSection(nameof(AuthSetting)));
services.Configure<AppSettings>(configuration.GetSection(nameof(AppSettings)));
// The app uses a factory rather than a scoped context, so services such as LoginService create and
// dispose a context for each call.
services.AddDbContextFactory<AppDbContext>(options => options.UseNpgsql(configuration.GetConnectionString("DefaultConnection")));

services.AddTransient<ILoginService, LoginService>();
services.AddTransient<IUserService, UserService>();
services.AddTransient<ITenantService, TenantService>();
services.AddTransient<ILandlordService, LandlordService>();
services.AddTransient<IFlatService, FlatService>();
services.AddTransient<IRentalContractService, RentalContractService>();
services.AddTransient<IExpensesService, ExpensesService>();
services.AddTransient<IInvoiceService, InvoiceService>();
services.AddTransient<IInspectionService, InspectionService>();
services.AddTransient<IMeterService, MeterService>();
services.AddTransient<IFileService, FileService>();
services.AddTransient<IEmailService, EmailService>();
services.AddTransient<ITokenService, TokenService>();
services.AddTransient<ISheduleService, SheduleService>();
services.UseQuartz(typeof(RentReminderJob), typeof(AutogenerateInvoiceJob));

var app = builder.Build();

using (var db = app.Services.GetRequiredService<IDbContextFactory<AppDbContext>>().CreateDbContext())
{
    // EnsureCreated leaves an existing database untouched, so schema additions after that point
    // must be applied by statements run on every start.
    db.Database.EnsureCreated();
    db.Database.ExecuteSqlRaw("ALTER TABLE \"Users\" ADD COLUMN IF NOT EXISTS \"ResetPasswordHash\" text"); // a database made before the column
    // The Quartz table script is read from DAL under the content root and run on every start.
    db.Database.ExecuteSqlRaw(File.ReadAllText(Path.Combine(app.Environment.ContentRootPath, "DAL", "quartz_tables.sql")));

    var adminEmail = configuration["Admin:Email"]!;
    if (!db.Users.Any(u => u.Email == adminEmail))
    {
        // This is the same global salt that LoginService reads through AppSettings, so the seeded
        // password verifies at login.
        var globalSalt = configuration["AppSettings:GlobalSalt"]!;
        db.Users.Add(new User
        {
            Email = adminEmail,
            PasswordHash = PasswordHasher.Hash(configuration["Admin:Password"]!, globalSalt),
            Role = Role.Admin,
            Status = UserStatus.Active,
            CreateTime = DateTime.UtcNow,
            UpdateTime = DateTime.UtcNow
        });
        db.SaveChanges();
    }
}

app.UseStaticFiles();
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.UseQuartz();
// Waits for the Quartz scheduler to finish shutting down before the host stops.
app.Lifetime.ApplicationStopping.Register(() => app.Services.GetRequiredService<IScheduler>().Shutdown().Wait());

app.Run();
