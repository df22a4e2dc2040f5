/*
 * Base for all entities: an Id key plus creation and update times.
 */
namespace DAL.Entities;

public abstract class BaseEntity
{
    public int Id { get; set; }
    /// <summary>
    /// CreateTime and UpdateTime are set by EntityService in UTC, not by the database.
    /// </summary>
    public DateTime CreateTime { get; set; }
    public DateTime UpdateTime { get; set; }
}
