/*
 * Read shape for a document, carrying only its creation time.
 */
namespace BLL.DTO.Documents;

public class DocumentDTO
{
    public DateTime CreateTime { get; set; }
}
