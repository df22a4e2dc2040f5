/*
 * Groups the application settings as string properties; each holds null until something assigns
 * it, despite its non-nullable type.
 */
namespace Web.Infrastructure.Settings;

public class AppSettings
{
    public string GlobalSalt { get; set; } = null!;
    public string Secret { get; set; } = null!;
    public string FileStoragePath { get; set; } = null!;
    public string NameOfAnonymousUser { get; set; } = null!;
    public string AdminPanelUrl { get; set; } = null!;
}
