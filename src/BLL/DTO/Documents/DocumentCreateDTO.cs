/*
 * Input shape for creating a document; it has no members yet.
 */
namespace BLL.DTO.Documents;

public class DocumentCreateDTO
{
}
