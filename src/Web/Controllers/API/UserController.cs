/*
 * Lets the signed-in user read and change their own profile under api/User, with the class-level
 * [Authorize] applying to both actions. The user id is never taken from a request parameter but
 * from the caller's claims through UserHelper, so each action works on the record of whoever those
 * claims identify.
 */
using BLL.DTO.Users;
using BLL.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Web.Helpers;
using Web.Models.API.Users;

namespace Web.Controllers.API
{
    [Authorize]
    [ApiController]
    [Route("api/[controller]")]
    public class UserController : ControllerBase
    {
        private readonly IUserService _userService;
        private readonly AutoMapper.IMapper _mapper;

        private readonly ErrorHelper _errorHelper = new();
        private readonly UserHelper _userHelper = new();

        public UserController(IUserService userService, AutoMapper.IMapper mapper)
        {
            _userService = userService;
            _mapper = mapper;
        }

        [HttpGet]
        [Route("GetProfile")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(UserVM), 200)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetProfile()
        {
            // The profile is chosen only by the id from the claims, since the action takes no
            // parameters.
            int userId = _userHelper.GetUserIdFromClaims(User);
            UserDTO user = await _userService.GetById(userId);
            UserVM userVM = _mapper.Map<UserDTO, UserVM>(user);
            return Ok(userVM);
        }

        [HttpPut]
        [Route("Update")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> Update(UserUpdateVM item)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }
            
            UserUpdateDTO updatedItem = _mapper.Map<UserUpdateVM, UserUpdateDTO>(item);
            // Id is overwritten after mapping, so whatever the mapping produced is replaced by the
            // caller's own id before the service runs.
            updatedItem.Id = _userHelper.GetUserIdFromClaims(User);
            await _userService.Update(updatedItem);

            return Ok();
        }
    }
}
