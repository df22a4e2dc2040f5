/*
 * User status; LoginService turns away Blocked users at both login and token refresh.
 */
namespace Common.Enums;

public enum UserStatus
{
    Active,
    Blocked
}
