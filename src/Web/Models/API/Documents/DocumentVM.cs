/*
 * Document view model exposing its creation time as a long.
 */
namespace Web.Models.API.Documents;

public class DocumentVM
{
    public long CreateTime { get; set; }
}
