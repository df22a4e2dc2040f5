/*
 * Base for entities that belong to one flat through FlatId.
 */
namespace DAL.Entities;

public abstract class FlatEntity : BaseEntity
{
    public int FlatId { get; set; }
    public Flat Flat { get; set; }
}
