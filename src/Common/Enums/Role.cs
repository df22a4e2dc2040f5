/*
 * User roles; RoleUserService filters users by one of them.
 */
namespace Common.Enums;

public enum Role
{
    Admin,
    Employee,
    Landlord,
    Tenant
}
