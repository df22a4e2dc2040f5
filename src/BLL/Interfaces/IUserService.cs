/*
 * User lookup by id and update, implemented by UserService.
 */
using BLL.DTO.Users;

namespace BLL.Interfaces;

public interface IUserService
{
    Task<UserDTO> GetById(int id);
    Task Update(UserUpdateDTO item);
}
