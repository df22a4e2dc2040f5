/*
 * Minimal user view that LoginService returns from login and refresh-token checks, implementing
 * IUser.
 */
using Common.Enums;
using Common.Interfaces;

namespace BLL.DTO.Users;

public class UserDTO : IUser
{
    public int Id { get; set; }
    public Role Role { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? Email { get; set; }
    public string? PhoneNumber { get; set; }
}
