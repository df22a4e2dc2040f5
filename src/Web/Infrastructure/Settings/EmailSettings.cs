/*
 * Email connection settings: a domain, a port and a login name and password.
 */
namespace Web.Infrastructure.Settings;

public class EmailSettings
{
    public string PrimaryDomain { get; set; } = null!;
    public int PrimaryPort { get; set; }
    public string UsernameEmail { get; set; } = null!;
    public string UsernamePassword { get; set; } = null!;
}
