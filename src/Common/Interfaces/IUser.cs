/*
 * Minimal user identity: an id and a Role.
 */
using Common.Enums;

namespace Common.Interfaces;

public interface IUser
{
    int Id { get; }
    Role Role { get; }
}
